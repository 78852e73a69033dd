using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event args passed when an ad fails to load.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the error message of the ad failed to load event.
        /// </summary>
        public string Message { get; set; }
    }
}
