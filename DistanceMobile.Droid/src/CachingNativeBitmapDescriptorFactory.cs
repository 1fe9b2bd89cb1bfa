/*
 * Converts Forms map bitmap descriptors to native Android ones and caches each result by
 * descriptor Id, so repeated pins with the same Id share one native bitmap. Descriptors with a
 * null or empty Id skip the cache and are converted again on every call.
 */
using Android.Gms.Maps.Model;
using System.Collections.Concurrent;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.GoogleMaps.Android.Factories;
using BitmapDescriptor = Android.Gms.Maps.Model.BitmapDescriptor;

namespace DistanceMobile.Droid
{
    public class CachingNativeBitmapDescriptorFactory : IBitmapDescriptorFactory
    {
        /// <summary>
        /// Entries are never removed, so each converted bitmap lives as long as this factory.
        /// </summary>
        private readonly ConcurrentDictionary<string, BitmapDescriptor> _dict = new ConcurrentDictionary<string, BitmapDescriptor>();

        public BitmapDescriptor ToNative(global::Xamarin.Forms.GoogleMaps.BitmapDescriptor descriptor)
        {
            if (string.IsNullOrEmpty(descriptor.Id))
            {
                var instance = DefaultBitmapDescriptorFactory.Instance;
                return instance.ToNative(descriptor);
            }

            // Under contention the conversion may run more than once, but only one result is
            // stored and every caller gets that stored value.
            var bitmap = _dict.GetOrAdd(descriptor.Id, (e) =>
            {
                var instance = DefaultBitmapDescriptorFactory.Instance;
                return instance.ToNative(descriptor);
            });

            return bitmap;
        }
    }
}
