// Stand-in for the Adfurikun ad SDK (an ad service, not rebuilt): no ad is served; each call prints one line.
using UnityEngine;

public class AdfurikunUtility : MonoBehaviour {
	public void showBannerAd(int index) { Debug.Log("[Adfurikun] banner " + index); }
	public void showIntersAd(GameObject srcObject, int index) { Debug.Log("[Adfurikun] interstitial " + index); }
}

// a movie is ready once initialised; each one played counts in startMovieCnt
public class AdfurikunMovieRewardUtility : MonoBehaviour {
	public int startMovieCnt;
	bool m_prepared;

	public void setMovieRewardSrcObject(GameObject srcObject) {}
	public bool isPreparedMovieReward() { return m_prepared; }
	public void initializeMovieReward() {
		m_prepared = true;
		Debug.Log("[Adfurikun] movie reward ready");
	}
	public void playMovieReward() {
		startMovieCnt++;
		Debug.Log("[Adfurikun] movie reward played");
	}
}
