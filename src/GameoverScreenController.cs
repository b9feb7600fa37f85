/*
 * Keeps the game-over screen's child renderers, GUITexts and 2D colliders off until
 * ActivateGameoverScreen is set, as the knight's death does. On the first physics step after that,
 * a coroutine shows the ad banner, requests an interstitial and sets Show two seconds later. From
 * then on, each step enables all children and removes the powerup text. Start hides the banner
 * during play.
 */
using UnityEngine;
using System.Collections;

public class GameoverScreenController : MonoBehaviour {
	public bool ActivateGameoverScreen;
	public bool Show;
	private bool GameOverStarted;
	private Renderer[] ChildrenRenderers;
	private GUIText[] ChildrenGUITexts;
	private Collider2D[] ChildrenColliders;
	private PowerupSlotsController PowerupSlotsScript;
	private AdController adController;
	// Use this for initialization
	void Start () {
		ChildrenRenderers = gameObject.GetComponentsInChildren<Renderer>();
		ChildrenGUITexts = gameObject.GetComponentsInChildren<GUIText>();
		ChildrenColliders = gameObject.GetComponentsInChildren<Collider2D>();
		PowerupSlotsScript = GameObject.FindGameObjectWithTag("PowerupSlots").GetComponent<PowerupSlotsController>();
		adController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AdController>();
		adController.ShowBanner(false);
	}

	void FixedUpdate () {
		if (ActivateGameoverScreen) {
			// GameOverStarted makes the coroutine start once, although this branch runs every
			// physics step.
			if (!GameOverStarted) {
				GameOverStarted = true;
				StartCoroutine(WaitForGameover());
			}
			if (Show) {
				for (int i=0; i<ChildrenRenderers.Length; i++) {
					ChildrenRenderers[i].enabled = true;
				}
				for (int i=0; i<ChildrenGUITexts.Length; i++) {
					ChildrenGUITexts[i].enabled = true;
				}
				for (int i=0; i<ChildrenColliders.Length; i++) {
					ChildrenColliders[i].enabled = true;
				}
				PowerupSlotsScript.DestroyPowerupText();
			}
		}
		else{
			// Renderers and GUITexts are fetched again on every hidden step, so children added
			// later are hidden too; colliders keep the list from Start.
			ChildrenRenderers = gameObject.GetComponentsInChildren<Renderer>();
			for (int i=0; i<ChildrenRenderers.Length; i++) {
				ChildrenRenderers[i].enabled = false;
			}
			ChildrenGUITexts = gameObject.GetComponentsInChildren<GUIText>();
			for (int i=0; i<ChildrenGUITexts.Length; i++) {
				ChildrenGUITexts[i].enabled = false;
			}
			for (int i=0; i<ChildrenColliders.Length; i++) {
				ChildrenColliders[i].enabled = false;
			}
		}
	}

	private IEnumerator WaitForGameover() {
		adController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AdController>();
		adController.ShowBanner(true);
		adController.RequestInterstitial();
		yield return new WaitForSeconds(2.0f);
		Show = true;
	}
}
