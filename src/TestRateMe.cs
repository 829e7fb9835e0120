/*
 * Logs a message, then asks RateMgr to show its rating request.
 */
using UnityEngine;

public class TestRateMe : MonoBehaviour {

	public void TestRate () {

        OperationalManager.Log("Rating for ios 10.3+", false, null);

        RateMgr.Instance.RateUs();
	}

}
