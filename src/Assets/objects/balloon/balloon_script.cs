/*
 * A pooled balloon that, shortly after being enabled, picks its kind, rise speed and point value
 * from the user's video points. A tap or reaching "TopEnd" plays the burst animation and, half a
 * second later, Hide pools it. A tapped prize balloon pauses time and asks whether to watch a
 * video for its points; the static hiding flag blocks a second dialog while one is pending.
 */
using UnityEngine;
using UnityEngine.UI;

public class Balloon : MonoBehaviour {

	public float speed;
	public int type;
	public int value;
	public bool _explode;

	public Animator anim;
	public Rigidbody2D rig;
	public CircleCollider2D myCollider;
	public Text myText;
	public int luck;

	public static int done5=0;
	public static bool hiding = false;

	void Initialize(){
		int res = UserManager.Instance.VideoPoints();
		luck = res;
		myCollider.enabled = true;
		type = Random.Range (0, 2);
		Explode = false;
		// Negative gravity makes the balloon rise, at between 0.02 and 0.15 of normal strength.
		speed = -1f * Random.Range (.02f, .15f);
		// The int Random.Range excludes its maximum, so with res 3 this gives 2 or 3, and the else
		// branch gives 1, 2 or 3.
		if (BalloonManager.current.totalCount > 10)
			value = Random.Range (res - 1, res + 1);
		else
			value = Random.Range (res - 2, res + 1);
		if (type == 0 || value == 0) {
			value = 0;
			myText.enabled = false;
		} else {
			myText.text = "+" + value + "";
			myText.enabled = true;
		}
		rig.gravityScale = speed;
	}

	void OnEnable () {
		Invoke ("Initialize", .1f);
	}

	void OnDisable(){
	}

	public bool Explode{
		set{
			_explode = value;
			anim.SetBool("explode",_explode);
		}
		get{
			return _explode;
		}
	}

	void OnMouseDown(){
		// Ignores further taps while the burst animation plays.
		if (Explode)
			return;
		BalloonManager.current.PlaySound();
		Debug.Log ("OnMouseDown");
		Explode = true;
		Invoke ("Hide", .5f);
	}

	void Hide(){
		// An enabled collider means the balloon was tapped rather than escaping at the top.
		if (type != 0 && value != 0 && myCollider.enabled) {
			if (!AndroidAdsScript.current.canShowAdvertisement ())
				AndroidToastUnity.Instance.ShowToastNotification ("Sorry! No Video, please try again later.");
			else if (!hiding) {
				hiding = true;
				AndroidDialog.Instance.Create ("Watch Video?", "Do you want to watch video to get " + value + " points?");
				AndroidDialog.Instance.ActionComplete+= onPopUpCallBack;
				Time.timeScale = 0;
			}
		} else {
			if (myCollider.enabled)
				BalloonManager.current.balloonCount++;
		}
		gameObject.SetActive (false);
		BalloonManager.current.PooledObjects.Add (gameObject);
	}

	void onPopUpCallBack(AndroidDialogResult result){
		AndroidDialog.Instance.ActionComplete-= onPopUpCallBack;
		switch(result) {
		case AndroidDialogResult.YES:
			BalloonManager.current.WatchVideo(value);
			break;
		case AndroidDialogResult.NO:
			// Answering NO resumes time unless an interstitial ad is shown.
			if (AndroidAdsScript.current.canShowInterAd ()) {
				Time.timeScale = 0;
				AndroidAdsScript.current.ShowFullScreenAd();
				hiding=false;
			} else {
				Time.timeScale = 1;
				hiding = false;
			}
			break;
		}
	}

	void OnCollisionEnter2D(Collision2D col){
		if (col.gameObject.name.Equals ("TopEnd")) {
			BalloonManager.current.PlaySound ();
			// Disabling the collider makes Hide neither prompt nor count this balloon.
			myCollider.enabled = false;
			BalloonManager.current.count--;
			Explode = true;
			Invoke ("Hide", .5f);
		}
	}
}
