/*
 * Backs a page where the user picks a port for a port rotation entry, either from a combined list
 * of PortManager ports and RpManager entries or by typing a coordinate. CheckPortRps fills that
 * list and fetches from the server when either manager is empty. InitializeAsync and LoadItemId
 * then preload an existing entry and switch to its tab. The coordinate tab keeps three linked
 * forms of each axis in CoordinateViewData: degrees, minutes and seconds; degrees and minutes with
 * hundredths of a minute; and a decimal magnitude with a separate direction. Each Validate method
 * recomputes the other forms from the one edited. Save writes the choice back through DataStore,
 * records picked ports in a stored history of names, and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

using DevExpress.XamarinForms.Navigation;
using DistanceMobileCore;
using DistanceMobileCore.Types;
using DistanceMobile.Types;
using DistanceMobile.Services;

using Coordinate = DistanceMobileCore.Types.Coordinate;
using Port = DistanceMobileCore.Types.Port;

namespace DistanceMobile.ViewModels
{
    public class SelectPortViewModel : BaseViewModel
    {

        public SelectPortViewModel()
        {
            this.Title = AppResources.SelectPort_Title;
        }

        /// <summary>
        /// Entry being edited; it stays null when the page was opened without a PortRotationItem,
        /// and Save then adds a new row instead of updating.
        /// </summary>
        PortRotationItem rItem;
        IPort port;
        public CoordinateViewData CoordinateViewData { get => coordinateViewData; set => SetProperty(ref coordinateViewData, value); }
        /// <summary>
        /// Holds all three coordinate forms at once, and the Calculate methods keep them in step.
        /// Editing one field leaves the other forms stale until a Validate method runs.
        /// </summary>
        CoordinateViewData coordinateViewData = new CoordinateViewData();

        /// <summary>
        /// Combined pick list: PortManager ports followed by the RpManager values, rebuilt by
        /// LoadDefaultPorts.
        /// </summary>
        public List<Port> Ports { get => ports; private set => ports = value; }
        List<Port> ports = new List<Port>();

        /// <summary>
        /// Recently picked ports, most recent first, resolved from the comma-separated names kept
        /// in the application properties.
        /// </summary>
        public List<Port> PortHistory { get => portHistory; private set => portHistory = value; }
        List<Port> portHistory = new List<Port>();

        //Used for reload on tab change
        public event ItemHeaderTappedEventHandler PortType_Changed;
        /// <summary>
        /// Tab 0 shows the port list and tab 2 the coordinate entry, as LoadItemId sets them.
        /// </summary>
        public int SelectedTabIndex
        {
            get => tabIndex;
            set => SetProperty(ref tabIndex, value);
        }
        int tabIndex;

        public IPort Port { get => port; set => SetProperty(ref port, value); }
        /// <summary>
        /// Set by Save just before it navigates back.
        /// </summary>
        public bool IsSaved = false;

        /// <summary>
        /// The coordinate format being entered; the three radio buttons of the coordinate tab
        /// choose it.
        /// </summary>
        public CoordinateType CoordinateType { get => coordinateType; set => SetProperty(ref coordinateType, value); }
        CoordinateType coordinateType = CoordinateType.Dms;

        public void ChooseCoordinateQ1() => CoordinateType = CoordinateType.Dms;

        public void ChooseCoordinateQ2() => CoordinateType = CoordinateType.Dm;

        public void ChooseCoordinateQ3() => CoordinateType = CoordinateType.Decimal;

        //Check that all data is present.
        //Otherwise the first time the user opens this page, ports are empty.
        public async Task<bool> CheckPortRps()
        {
            // The country tab searches CountryManager's list, read once from the embedded file.
            if (CountryManager.Countries.Count == 0)
            {
                await CountryManager.GetCountryFromFile();
            }

            // Fills the list from whatever the managers already hold, so the page can show ports
            // before any server call.
            if (Ports.Any() == false)
            {
                //load ports
                LoadDefaultPorts();
            }

            // If either list is empty, both are fetched again, ports first. The list is rebuilt
            // after each fetch, so ports appear even if the second fetch throws. IsBusy is cleared
            // in the finally blocks, and an exception still reaches the caller.
            if (RpManager.Rps.Count == 0 || PortManager.Ports.Count == 0)
            {
                //message loading data
                IsBusy = true;

                try
                {
                    await PortManager.GetPortsFromServer();
                    LoadDefaultPorts();
                }
                finally { IsBusy = false; }

                IsBusy = true;

                try
                {
                    await RpManager.GetRpListFromServer();
                    LoadDefaultPorts();
                }
                finally { IsBusy = false; }
            }

            // True only when both sources hold data after loading, so a failed or empty fetch
            // returns false.
            return RpManager.Rps.Count > 0 && PortManager.Ports.Count > 0;
        }

        void LoadDefaultPorts()
        {

            // Cleared first because this runs up to three times in one check, and appending again
            // would duplicate entries.
            Ports.Clear();

            Ports.AddRange(PortManager.Ports);

            Ports.AddRange(RpManager.Rps.Values);
        }

        public async Task GoBackAsync()
        {
            //Go Back
            await Navigation.GoBackAsync();
        }

        public override async Task InitializeAsync(object parameter = null)
        {
            // Any other parameter leaves rItem null, so the page works as an add.
            if (parameter is PortRotationItem item)
                LoadItemId(item);

            await base.InitializeAsync(parameter);
        }

        public void LoadItemId(PortRotationItem item)
        {
            rItem = item;
            Port = item.Port;

            // A port opens the list tab, and a coordinate opens the coordinate tab with its fields
            // filled. Any other value changes neither. Each event is raised after the index is
            // set, so handlers see the new tab.
            if (item.Port is Port port)
            {
                SelectedTabIndex = 0;

                PortType_Changed?.Invoke(this, new ItemHeaderTappedEventArgs(0));
            }
            else if (item.Port is Coordinate coord)
            {
                SelectedTabIndex = 2;
                LoadCoordinate(coord);

                PortType_Changed?.Invoke(this, new ItemHeaderTappedEventArgs(2));
            }
        }

        void LoadCoordinate(Coordinate coord)
        {
            // A null coordinate loads as 0,0 with a zero offset. The sign becomes the direction,
            // so a latitude of -33.5 shows as 33.5 S, and a +05:30 offset shows as 5.5 hours.
            var lat = coord?.Latitude ?? 0;
            var lon = coord?.Longitude ?? 0;
            var offset = coord?.TimeZone ?? TimeSpan.Zero;

            //Decimal
            this.CoordinateViewData.LatitudeDecimal = Math.Abs((decimal)lat);
            this.CoordinateViewData.LatitudeDirection = lat < 0 ? LatitudeDirectionType.S : LatitudeDirectionType.N;
            this.CoordinateViewData.LongitudeDecimal = Math.Abs((decimal)lon);
            this.CoordinateViewData.LongitudeDirection = lon < 0 ? LongitudeDirectionType.W : LongitudeDirectionType.E;

            this.CoordinateViewData.TimeZoneItem = offset.TotalHours;

            // Fills the DM and DMS fields from the decimal magnitudes just set, and clamps them.
            ValidateDecimalCoordinate();
        }

        public void LoadPortHistory()
        {
            // Reads storage only while the history is empty, so later calls reuse the loaded list.
            if (PortHistory.Any() == false)
            {
                if (Application.Current.Properties.TryGetValue(AppResources.PortHistoryName,
                                                           out var idArray))
                {

                    // Names are matched whole, so a stored name never resolves to a different
                    // port whose name starts the same way. Duplicate names are dropped before the
                    // lookup.
                    foreach (var portHistory in idArray.ToString().Split(',').Distinct())
                    {
                        // A name with no current port gives null here and is removed below, so
                        // names no longer in PortManager drop out of the history.
                        PortHistory.Add(PortManager.Ports.FirstOrDefault(e => e.Name == portHistory));
                    }

                    //Drop names that were not found
                    PortHistory = PortHistory.Where(e => e != null).ToList();

                }
            }
        }

        /// <summary>
        /// Call after a DMS field changes: it derives the DM and decimal forms, then clamps.
        /// </summary>
        public void ValidateDmsCoordinate()
        {
            CalculateFromDMS();

            //Limit to range +/-90 +/-180
            ValidateCoordinates();
        }

        /// <summary>
        /// Magnitudes above 90 for latitude or 180 for longitude are cut to the limit. DM and DMS
        /// are then recomputed, so every form shows the clamped value.
        /// </summary>
        void ValidateCoordinates()
        {
            //Limit to range +/-90 +/-180
            if (this.CoordinateViewData.LatitudeDecimal > 90)
            {
                this.CoordinateViewData.LatitudeDecimal = 90;
                CalculateFromDecimal();
            }
            if (this.CoordinateViewData.LongitudeDecimal > 180)
            {
                this.CoordinateViewData.LongitudeDecimal = 180;
                CalculateFromDecimal();
            }
        }

        /// <summary>
        /// Call after a DM field changes: it derives the DMS and decimal forms, then clamps.
        /// </summary>
        public void ValidateDmCoordinate()
        {
            CalculateFromDM();

            //Limit to range +/-90 +/-180
            ValidateCoordinates();
        }

        /// <summary>
        /// Call after a decimal value changes: it derives DM and DMS, then clamps.
        /// </summary>
        public void ValidateDecimalCoordinate()
        {
            CalculateFromDecimal();

            //Limit to range +/-90 +/-180
            ValidateCoordinates();
        }

        //Convert to common lowest unit, sec and then calc the others
        public void CalculateFromDMS()
        {
            // DM seconds are hundredths of a minute, so 45 seconds become 45 / 6 * 10 = 75, which
            // is 30.75 minutes for 30 minutes 45 seconds. The int cast truncates any fraction.
            CoordinateViewData.LatitudeDegreeDM = CoordinateViewData.LatitudeDegreeDMS;
            CoordinateViewData.LatitudeMinuteDM = CoordinateViewData.LatitudeMinuteDMS;
            CoordinateViewData.LatitudeSecondDM = (int)((decimal)CoordinateViewData.LatitudeSecondDMS / 6 * 10);

            CoordinateViewData.LongitudeDegreeDM = CoordinateViewData.LongitudeDegreeDMS;
            CoordinateViewData.LongitudeMinuteDM = CoordinateViewData.LongitudeMinuteDMS;
            CoordinateViewData.LongitudeSecondDM = (int)((decimal)CoordinateViewData.LongitudeSecondDMS / 6 * 10);
            
            // Example: 12 degrees 30 minutes 45 seconds gives 12 + 30/60 + 45/3600 = 12.5125.
            CoordinateViewData.LatitudeDecimal = CoordinateViewData.LatitudeDegreeDMS + (decimal)CoordinateViewData.LatitudeMinuteDMS / 60 + (decimal)CoordinateViewData.LatitudeSecondDMS / 3600;
            CoordinateViewData.LongitudeDecimal = CoordinateViewData.LongitudeDegreeDMS + (decimal)CoordinateViewData.LongitudeMinuteDMS / 60 + (decimal)CoordinateViewData.LongitudeSecondDMS / 3600;

            //If the digits add up to be exact with the above conversions, no big deal.
            //But has to skip digits in the conversion back from decimal. Add 1 to avoid.
            rounDmsFromDecimal();
        }

        //Convert to common lowest unit, sec and then calc the others
        public void CalculateFromDM()
        {
            CoordinateViewData.LatitudeDegreeDMS = CoordinateViewData.LatitudeDegreeDM;
            CoordinateViewData.LatitudeMinuteDMS = CoordinateViewData.LatitudeMinuteDM;
            // The reverse scaling: 75 hundredths of a minute become 75 / 10 * 6 = 45 seconds.
            CoordinateViewData.LatitudeSecondDMS = (int)((decimal)CoordinateViewData.LatitudeSecondDM / 10 * 6);

            CoordinateViewData.LongitudeDegreeDMS = CoordinateViewData.LongitudeDegreeDM;
            CoordinateViewData.LongitudeMinuteDMS = CoordinateViewData.LongitudeMinuteDM;
            CoordinateViewData.LongitudeSecondDMS = (int)((decimal)CoordinateViewData.LongitudeSecondDM / 10 * 6);
            
            // A hundredth of a minute is 1/6000 of a degree, so 12, 30, 75 gives 12 + 0.5 + 0.0125
            // = 12.5125.
            CoordinateViewData.LatitudeDecimal = CoordinateViewData.LatitudeDegreeDM + (decimal)CoordinateViewData.LatitudeMinuteDM / 60 + (decimal)CoordinateViewData.LatitudeSecondDM / 6000;
            CoordinateViewData.LongitudeDecimal = CoordinateViewData.LongitudeDegreeDM + (decimal)CoordinateViewData.LongitudeMinuteDM / 60 + (decimal)CoordinateViewData.LongitudeSecondDM / 6000;

            //If the digits add up to be exact with the above conversions, no big deal.
            //But has to skip digits in the conversion back from decimal. Add 1 to avoid.
            rounDmsFromDecimal();
        }

        /// <summary>
        /// Recalculates the DM and DMS fields on a clone from the new decimal values and compares
        /// their seconds with the entered ones. Decimal division such as 20/60 gives a repeating
        /// fraction, and the truncating casts can turn it back into one unit less. When the seconds
        /// differ, the decimal is raised by a billionth of a degree to lift it over that edge.
        /// </summary>
        void rounDmsFromDecimal()
        {

            var copy = (CoordinateViewData)CoordinateViewData.Clone();

            CalculateFromDecimal(copy);

            //Latitude check between manual, and fresh from a calculation
            if (copy.LatitudeSecondDM != CoordinateViewData.LatitudeSecondDM
                || copy.LatitudeSecondDMS != CoordinateViewData.LatitudeSecondDMS)
            {
                //tenth of a second offest is just 1/5000 of a degree or minute
                CoordinateViewData.LatitudeDecimal = (decimal)((double)CoordinateViewData.LatitudeDecimal + 0.000000001);
            }
            // Longitude is checked and nudged independently of latitude.
            if (copy.LongitudeSecondDM != CoordinateViewData.LongitudeSecondDM
                || copy.LongitudeSecondDMS != CoordinateViewData.LongitudeSecondDMS)
            {
                CoordinateViewData.LongitudeDecimal = (decimal)((double)CoordinateViewData.LongitudeDecimal + 0.000000001);
            }
        }

        //Convert to common lowest unit, sec and then calc the others
        public void CalculateFromDecimal()
        {
            CalculateFromDecimal(CoordinateViewData);
        }

        /// <summary>
        /// Each level is truncated by the int cast, and the next level takes the remainder. For
        /// 12.5125: degrees 12; minutes int(0.5125 * 60) = 30; DM seconds 0.0125 * 6000 = 75; DMS
        /// seconds 0.0125 * 3600 = 45.
        /// </summary>
        void CalculateFromDecimal(CoordinateViewData c)
        {   

            c.LatitudeDegreeDM = (int)c.LatitudeDecimal;
            c.LatitudeMinuteDM = (int)((c.LatitudeDecimal - c.LatitudeDegreeDM) * 60);
            c.LatitudeSecondDM = (int)((c.LatitudeDecimal - c.LatitudeDegreeDM - (decimal)c.LatitudeMinuteDM / 60) * 6000);

            c.LongitudeDegreeDM = (int)c.LongitudeDecimal;
            c.LongitudeMinuteDM = (int)((c.LongitudeDecimal - c.LongitudeDegreeDM) * 60);
            c.LongitudeSecondDM = (int)((c.LongitudeDecimal - c.LongitudeDegreeDM - (decimal)c.LongitudeMinuteDM / 60) * 6000);

            c.LatitudeDegreeDMS = (int)c.LatitudeDecimal;
            c.LatitudeMinuteDMS = (int)((c.LatitudeDecimal - c.LatitudeDegreeDMS) * 60);
            c.LatitudeSecondDMS = (int)((c.LatitudeDecimal - c.LatitudeDegreeDMS - (decimal)c.LatitudeMinuteDMS / 60) * 3600);

            c.LongitudeDegreeDMS = (int)c.LongitudeDecimal;
            c.LongitudeMinuteDMS = (int)((c.LongitudeDecimal - c.LongitudeDegreeDMS) * 60);
            c.LongitudeSecondDMS = (int)((c.LongitudeDecimal - c.LongitudeDegreeDMS - (decimal)c.LongitudeMinuteDMS / 60) * 3600);
            
        }

        void LoadPortToHistory(Port port)
        {
            // Loads the stored history first, so the new name is merged with the names saved
            // earlier.
            LoadPortHistory();

            //Order most recent first
            var list = PortHistory.Select(e => e.Name).ToList();

            // A port picked again moves to the front instead of taking a second place.
            list.Remove(port.Name);

            //add new item
            list.Insert(0, port.Name);

            //limit to 10
            if (list.Count > 10) list.RemoveAt(10);

            // Joined with commas, the separator LoadPortHistory splits on, and written under the
            // same property key.
            Application.Current.Properties[AppResources.PortHistoryName] = string.Join(",", list);

            // The save is started without being awaited, so this method returns before the write
            // completes.
            Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// Being async void, this cannot be awaited by callers. For a CoordinateViewData value, the
        /// coordinate is read from the CoordinateViewData property. Any other value saves a null
        /// port.
        /// </summary>
        public async void Save(object value)
        {
            try
            {
                IsBusy = true;

                IPort port = null;

                if (value is Port p)
                {
                    port = p;
                    LoadPortToHistory(p);
                }
                else if (value is CoordinateViewData c)
                {
                    port = GetCoordinate();
                }

                // An existing row gets its port replaced in place; otherwise a new row holds the
                // choice.
                if (this.rItem != null)
                {
                    this.rItem.Port = port;
                    DataStore.UpdateItem(this.rItem);
                }
                else
                {
                    //add new row
                    var item = new PortRotationItem { Port = port };
                    DataStore.AddItem(item);
                }

                IsSaved = true;
                
                await Navigation.GoBackAsync();

                // Set only after navigation returns, marking the rotation data as changed.
                PortRotationViewModel.IsDataChanged = true;
            }
            finally { IsBusy = false; }
        }

        /// <summary>
        /// The direction supplies the sign, and both axes are rounded to 10 decimal places. For
        /// example, 33.5 with S becomes -33.5, and a TimeZoneItem of 5.5 becomes a 05:30 offset.
        /// </summary>
        Coordinate GetCoordinate()
        {

            //Validate and Create Coordinate Object
            var lat = Math.Round(CoordinateViewData.LatitudeDirection == LatitudeDirectionType.N ?
                    (double)CoordinateViewData.LatitudeDecimal :
                    -(double)CoordinateViewData.LatitudeDecimal, 10);

            var lon = CoordinateViewData.LongitudeDirection == LongitudeDirectionType.E ?
                    (double)CoordinateViewData.LongitudeDecimal :
                    -(double)CoordinateViewData.LongitudeDecimal;

            lon = Math.Round(lon, 10);

            var coordinate = new Coordinate(lat, lon,
                TimeSpan.FromHours(CoordinateViewData.TimeZoneItem));

            return coordinate;
        }
    }
}
