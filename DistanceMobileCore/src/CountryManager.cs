# define COUNTRY
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using DistanceMobileCore.Types;

namespace DistanceMobileCore {
    public static class CountryManager {
        private static readonly List<Country> countries = new List<Country>();
        
        public static List<Country> Countries => countries;

        public static async Task GetCountryFromFile() {
# if COUNTRY
            string line;
            var reader = new StringReader(CSharpEmbeddedResourceManager.ReadStringResource("Country.txt"));
            while ((line = await reader.ReadLineAsync()) != null) {
                var cols = line.Split(new[] {'@'});
                Countries.Add(new Country() {
                    Code = cols[0],
                    Name = cols[1]
                });
            }
#endif
        }
    }
}
