// Stand-in for the Google Mobile Ads SDK (an ad service, not rebuilt): no ad is served;
// loading raises AdLoaded, Show raises AdOpened then AdClosed, and each prints one line.
using System;

namespace GoogleMobileAds.Api {
	public enum AdPosition { Top, Bottom }

	public enum Gender { Unknown, Male, Female }

	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message;
	}

	public class AdRequest {
		public const string TestDeviceSimulator = "SIMULATOR";

		public class Builder {
			public Builder AddTestDevice(string deviceId) { return this; }
			public Builder AddKeyword(string keyword) { return this; }
			public Builder SetGender(Gender gender) { return this; }
			public Builder SetBirthday(DateTime birthday) { return this; }
			public Builder TagForChildDirectedTreatment(bool tag) { return this; }
			public Builder AddExtra(string key, string value) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public abstract class AdView {
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;
		protected string m_unitId;
		protected bool m_loaded;

		/// <summary>
		/// Raises AdLoaded inside the call and never raises AdFailedToLoad; the SDK loads over the
		/// network and raises its load events later, on success or failure.
		/// </summary>
		public void LoadAd(AdRequest request) {
			Console.WriteLine("[GoogleMobileAds] " + GetType().Name + " loaded: " + m_unitId);
			m_loaded = true;
			AdLoaded?.Invoke(this, EventArgs.Empty);
		}
		protected void show() {
			Console.WriteLine("[GoogleMobileAds] " + GetType().Name + " shown: " + m_unitId);
			AdOpened?.Invoke(this, EventArgs.Empty);
			AdClosed?.Invoke(this, EventArgs.Empty);
		}
		public void Destroy() { Console.WriteLine("[GoogleMobileAds] " + GetType().Name + " destroyed: " + m_unitId); }
	}

	public class BannerView : AdView {
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { m_unitId = adUnitId; }
	}

	public class InterstitialAd : AdView {
		public InterstitialAd(string adUnitId) { m_unitId = adUnitId; }
		public bool IsLoaded() { return m_loaded; }
		public void Show() { show(); }
	}
}
