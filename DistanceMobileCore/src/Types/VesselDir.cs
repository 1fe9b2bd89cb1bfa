using System.Collections.Generic;

namespace DistanceMobileCore.Types
{

    /// <summary>
    /// 선박을 담는 그룹
    /// </summary>
    public class VesselDir
    {
        /// <summary>
        /// SortedList로 관리되는 선박 목록
        /// </summary>
        SortedList<int, Vessel> m_VesselDic = new SortedList<int, Vessel>();

        /// <summary>
        /// DB 순서
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Group 이름
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// SortedList로 관리되는 선박 목록의 Value리스트
        /// </summary>
        public IList<Vessel> VesselList { get { return m_VesselDic.Values; } }

        /// <summary>
        /// Only the name is set here; Id keeps its default of 0 until assigned elsewhere, and the
        /// vessel list starts empty.
        /// </summary>
        public VesselDir(string name)
        {
            Name = name;
        }

        /// <summary>
        /// 이 그룹에 선박 추가
        /// </summary>
        /// <param name="vessel">선박</param>
        public void AddVessel(Vessel vessel)
        {
            // A vessel whose Id is already present is ignored rather than replacing the stored
            // one, so a later edited copy with the same Id does not take effect here.
            if (!m_VesselDic.ContainsKey(vessel.Id))
            {
                // Keys are vessel Ids, so VesselList is always ordered by ascending Id, not by
                // insertion or name.
                m_VesselDic.Add(vessel.Id, vessel);
            }
        }

        /// <summary>
        /// 이 그룹에 선박 삭제
        /// </summary>
        /// <param name="id">id</param>
        public void RemoveVessel(int id)
        {
            // Removing an Id that is not in the group does nothing and raises no error.
            m_VesselDic.Remove(id);
        }
    }
}
