/*
 * Holds one stop in a port rotation as plain values: a port, distances, a speed, day counts split
 * into sea, idle, work and port days with matching Eca counterparts, a port charge, arrival and
 * departure times, and position flags. Every setter goes through SetField inherited from
 * ObservableData. No property here is computed from another, so whatever fills Duration or the day
 * counts does so from outside. The constructor only assigns a fresh Id.
 */
using System;

namespace DistanceMobileCore.Types
{
	public class PortRotationItem : ObservableData
	{
        private string id;

        public string Id
        {
            get => id;
            set => SetField(ref id, value);
        }

        private PortRotationType type;

        public PortRotationType Type
        {
            get => type;
            set => SetField(ref type, value);
        }

        private IPort port;

        public IPort Port
        {
            get => port;
            set => SetField(ref port, value);
        }

        private double distance;

        public double Distance
        {
            get => distance;
            set => SetField(ref distance, value);
        }

        private double eca;

        public double Eca
        {
            get => eca;
            set => SetField(ref eca, value);
        }

        /// <summary>
        /// Speed starts at 13 rather than zero, so a new item already has a non-zero speed before
        /// anything sets it.
        /// </summary>
        private double speed = 13;

        public double Speed
        {
            get => speed;
            set => SetField(ref speed, value);
        }

        private double weather;

        public double Weather
        {
            get => weather;
            set => SetField(ref weather, value);
        }

        /// <summary>
        /// Duration is stored on its own, and this class does not keep it equal to the sum of the
        /// day counts below.
        /// </summary>
        private double duration;

        public double Duration
        {
            get => duration;
            set => SetField(ref duration, value);
        }

        private double seaDays;

        public double SeaDays
        {
            get => seaDays;
            set => SetField(ref seaDays, value);
        }

        private double idleDays;

        public double IdleDays
        {
            get => idleDays;
            set => SetField(ref idleDays, value);
        }

        private double workDays;

        public double WorkDays
        {
            get => workDays;
            set => SetField(ref workDays, value);
        }

        private double portDays;

        public double PortDays
        {
            get => portDays;
            set => SetField(ref portDays, value);
        }

        private double ecaSeaDays;

        public double EcaSeaDays
        {
            get => ecaSeaDays;
            set => SetField(ref ecaSeaDays, value);
        }

        private double ecaIdleDays;

        public double EcaIdleDays
        {
            get => ecaIdleDays;
            set => SetField(ref ecaIdleDays, value);
        }

        private double ecaWorkDays;

        public double EcaWorkDays
        {
            get => ecaWorkDays;
            set => SetField(ref ecaWorkDays, value);
        }

        private double ecaPortDays;

        public double EcaPortDays
        {
            get => ecaPortDays;
            set => SetField(ref ecaPortDays, value);
        }

        private double portCharge;

        public double PortCharge
        {
            get => portCharge;
            set => SetField(ref portCharge, value);
        }

        /// <summary>
        /// Arrival, Departure and PrevDeparture each take DateTime.Now when their initializers run,
        /// so they are local time and can differ from one another by a few ticks.
        /// </summary>
        private DateTime arrival = DateTime.Now;

        public DateTime Arrival
        {
            get => arrival;
            set => SetField(ref arrival, value);
        }

        private DateTime departure = DateTime.Now;

        public DateTime Departure
        {
            get => departure;
            set => SetField(ref departure, value);
        }

        private DateTime prevDeparture = DateTime.Now;

        public DateTime PrevDeparture
        {
            get => prevDeparture;
            set => SetField(ref prevDeparture, value);
        }

        /// <summary>
        /// IsFirst and IsLast are independent flags, and nothing here stops both being set or ties
        /// them to the item's place in a list.
        /// </summary>
        private bool isFirst;

        public bool IsFirst
        {
            get => isFirst;
            set => SetField(ref isFirst, value);
        }

        private bool isLast;

        public bool IsLast
        {
            get => isLast;
            set => SetField(ref isLast, value);
        }

        private bool isSecaPort;

        public bool IsSecaPort
        {
            get => isSecaPort;
            set => SetField(ref isSecaPort, value);
        }

        public PortRotationItem()
        {
            // The Id joins a new Guid and the current tick count with an underscore, giving the
            // Guid text followed by _ and an 18-digit tick value. It is set through the property,
            // so it passes through SetField like any other change.
            Id = $"{Guid.NewGuid()}_{DateTime.Now.Ticks}";
        }
    }
}
