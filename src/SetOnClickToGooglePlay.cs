/*
 * Wires this NGUI button's click to the persistent SNSGooglePlay object, opening leaderboards when
 * leaderboard is set and achievements otherwise; that tagged object must exist at Start.
 */
using UnityEngine;

public class SetOnClickToGooglePlay : MonoBehaviour {

	public bool leaderboard;
	// Use this for initialization
	void Start () 
    {
        SNSGooglePlay sng = GameObject.FindGameObjectWithTag("SNSGooglePlay").GetComponent<SNSGooglePlay>();
        if (leaderboard)
        {
            EventDelegate.Add(gameObject.GetComponent<UIButton>().onClick, sng.ShowLeaderboards);
        }
        else
        {
            EventDelegate.Add(gameObject.GetComponent<UIButton>().onClick, sng.ShowAchievements);
        }
	}
}
