/*
 * Holds vessel search criteria (name, DWT range, flag, build-year range) for binding through
 * ObservableData. Each setter routes through SetField with the same third argument, so every
 * criterion gets the same change handling.
 */
namespace DistanceMobileCore.Types
{

    /// <summary>
    /// 선박 검색 조건
    /// </summary>
    public class VesselSearchOption : ObservableData
    {
        /// <summary>
        /// 선박 이름
        /// </summary>
        public string VesselName
        {
            get { return m_VesselName; }
            set { SetField(ref m_VesselName, value, false); }
        }

        /// <summary>
        /// 최소 DWT
        /// </summary>
        public string MinDwt
        {
            // DWT and build-year bounds are strings, so nothing here parses them as numbers.
            // Non-numeric text or a minimum above the maximum is stored as given.
            get { return m_MinDwt; }
            set { SetField(ref m_MinDwt, value, false); }
        }

        /// <summary>
        /// 최대 DWT
        /// </summary>
        public string MaxDwt
        {
            get { return m_MaxDwt; }
            set { SetField(ref m_MaxDwt, value, false); }
        }

        /// <summary>
        /// 국적
        /// </summary>
        public string Flag
        {
            get { return m_Flag; }
            set { SetField(ref m_Flag, value, false); }
        }

        /// <summary>
        /// 최소 건조년도
        /// </summary>
        public string MinBuilt
        {
            get { return m_MinBuilt; }
            set { SetField(ref m_MinBuilt, value, false); }
        }

        /// <summary>
        /// 최대 건조년도
        /// </summary>
        public string MaxBuilt
        {
            get { return m_MaxBuilt; }
            set { SetField(ref m_MaxBuilt, value, false); }
        }

        /// <summary>
        /// Every criterion starts null, and setting one never clears or adjusts another.
        /// </summary>
        private string m_VesselName;
        private string m_MinDwt;
        private string m_MaxDwt;
        private string m_Flag;
        private string m_MinBuilt;
        private string m_MaxBuilt;
    }
}
