/*
 * Holds the editable port rotation of a voyage, together with its Total, Estimation and Bunker
 * results and the current Settings, and keeps them consistent. Each add, update, delete or drag of
 * a PortRotationItem is followed by a Calculator pass over all four objects. Each of those changes
 * also resets static map state shared with GetDistanceManager, MapObjectManager and MapViewModel.
 * Update, delete and drag first zero every item's Distance and Eca, while AddItem keeps them.
 * CalculateGetDistanceData is a separate entry point that passes a DistanceList to the same
 * calculator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DistanceMobile.Types;
using DistanceMobile.ViewModels;
using DistanceMobileCore;
using DistanceMobileCore.Calculators;
using DistanceMobileCore.Types;


namespace DistanceMobile.Services
{
    public class DataStore : ObservableData
    {
        Calculator calculator = new Calculator();

        DistanceMobile.Types.Settings setting = new DistanceMobile.Types.Settings();

        string dataName;

        public string DataName { get => dataName; set => dataName = value; }

        /// <summary>
        /// Only Setting raises change notification through SetField; the properties below replace
        /// their objects without notifying.
        /// </summary>
        public DistanceMobile.Types.Settings Setting
        {
            get => this.setting;
            set
            {
                SetField(ref this.setting, value);
            }
        }

        private List<PortRotationItem> items = new List<PortRotationItem>();
        private PortRotationItem total = new PortRotationItem();
        private EstimationData estimation = new EstimationData();
        private BunkerData bunker = new BunkerData();

        public List<PortRotationItem> Items { get => items; set => items = value; }
        public PortRotationItem Total { get => total; set => total = value; }
        public EstimationData Estimation { get => estimation; set => estimation = value; }
        public BunkerData Bunker { get => bunker; set => bunker = value; }



        public DataStore()
        {
        }

        public void AddItem(PortRotationItem item)
        {
            // A new stop inherits the current last stop's speed, e.g. 12.5 if the last item runs
            // at 12.5; the first stop added takes Setting.DefaultLadenSpeed.
            item.Speed = Items.Count > 0 ? Items.Last().Speed : Setting.DefaultLadenSpeed;
            Items.Add(item);

            // Existing distances are kept here, whereas update, delete and drag zero them before
            // resetting the map.
            ResetMapData();

            Calculate();
        }

        public void UpdateItem(PortRotationItem item)
        {

            // The replacement takes the old item's position: it is inserted before the match, then
            // the match is removed. An Id with no match makes IndexOf return -1 and Insert throw.
            var _item = Items.FirstOrDefault(e => e.Id == item.Id);
            Items.Insert(Items.IndexOf(_item), item);

            Items.Remove(_item);

            SetDefaultMapView();


            Calculate();
        }

        public void DeleteItem(string id)
        {

            // An unknown id leaves _item null, so Remove finds nothing, yet the map reset and
            // recalculation still run.
            var _item = Items.FirstOrDefault(e => e.Id == id);

            Items.Remove(_item);

            SetDefaultMapView();


            Calculate();
        }

        public void Clear()
        {
            // Setting is kept, and Calculate is not run, so the new Total, Estimation and Bunker
            // stay as their constructors leave them.
            DataName = string.Empty;
            Items.Clear();
            Total = new PortRotationItem();
            Estimation = new EstimationData();
            Bunker = new BunkerData();

            ResetMapData();
        }

        public void DragDrop(object dragItem, int targetIndex)
        {
            if (dragItem is PortRotationItem item)
            {
                // targetIndex is applied after removal, so it counts positions in the list without
                // the dragged item; a dragItem that is not a PortRotationItem changes nothing.
                Items.Remove(item);

                Items.Insert(targetIndex, item);

                SetDefaultMapView();

                calculator.Calculate(Items,
                        Total,
                        Estimation,
                        Bunker);
            }
        }

        private void SetDefaultMapView()
        {
            CleareDistance();
            ResetMapData();
        }

        /// <summary>
        /// Zeroes Distance and Eca on every item, so no figure from the previous order or content
        /// stays in place.
        /// </summary>
        private void CleareDistance()
        {
            for(int i = 0; i < Items.Count; i++)
            {
                Items[i].Distance = 0;
                Items[i].Eca = 0;
            }
        }

        /// <summary>
        /// These members are static, so this reset affects map state shared by every DataStore
        /// instance; both change flags are set to true.
        /// </summary>
        private void ResetMapData()
        {
            GetDistanceManager.LastResult = null;
            MapObjectManager.GetDistanceResult = new GetDistanceResult();
            MapViewModel.IsMapDataChanged = true;
            MapViewModel.IsTotalDataChanged = true;
        }

        public void Calculate()
        {
            calculator.Calculate(Items,
                            Total,
                            Estimation,
                            Bunker);
        }

        public void CalculateGetDistanceData(DistanceList distanceList)
        {
            calculator.CalculateGetDistanceData(Items,
                            Total,
                            Estimation,
                            Bunker,
                            distanceList);
        }
    }
}
