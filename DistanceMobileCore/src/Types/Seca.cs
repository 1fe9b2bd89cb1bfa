/*
 * Holds a named, described area whose Coordinates nest three levels deep as lists of lists of
 * number lists. The class does no validation, and every field stays null until set.
 */
using System.Collections.Generic;

namespace DistanceMobileCore.Types
{
    public class Seca
	{
        private string name;

        public string Name
        {
            get => name;
            set => name = value;
        }

        private string description;

        public string Description
        {
            get => description;
            set => description = value;
        }

        private List<List<List<double>>> coordinates;

        public List<List<List<double>>> Coordinates
        {
            get => coordinates;
            set => coordinates = value;
        }
    }
}
