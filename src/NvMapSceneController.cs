/*
 * Drives the world map screen. On wake it registers Init as the observer for the world-map network
 * reply and sends the request. Init then fills the model, places the player marker on the current
 * area and greys out areas whose status is 1. Area clicks move the marker with a tween, the back
 * click closes the map, and enter opens the area scene. Three flags, mbGotoBattle, mbMoving and
 * mbBack, block repeated or overlapping clicks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NvMapSceneController : ControllerBase {
	
	// Keys for player preference singleton entry
	public const string msRegionId_key = "WorldMap_RegionId";

	public NvMapSceneModel mModel;
	public GameObject mPlayer;
	public GameObject mText;
	public GameObject mPanel;
	public GameObject mEnter;

	public Transform mSwirl;

	public Transform mMapFrame;
	
	// avoid click again
	private bool mbGotoBattle = false;
	private bool mbMoving = false;
	private bool mbBack = false;

	private NvTutorial mTutorial;


	/// <summary>
	/// requestWorldMapData registers the observer before sending the request, so Init is set up to
	/// receive the reply.
	/// </summary>
	private void Awake() {
		addModel(mModel); 
		requestWorldMapData();
		mTutorial = NvTutorialManager.getInstance().CurrentTutorial;
	}

	/// <summary>
	/// Handles the world-map reply. The message is applied only when isSuccess is true; otherwise
	/// nothing changes.
	/// </summary>
	private void Init(object _obj) {
		Utility.DebugLog("Init.");

		MsgBase _msg = (MsgBase)_obj;
		if(_msg.isSuccess){
			MsgWorldMap _msgCommand = _obj as MsgWorldMap;
			mModel.ParseData(_msgCommand);

			mbGotoBattle = false;

			// Clearing the panel tween's receiver and callback stops it from calling back into
			// this controller when it finishes.
			UITweener tween = mPanel.GetComponent<UITweener>();
			tween.eventReceiver = null;
			tween.callWhenFinished = null;

			UILabel label = mText.GetComponent<UILabel>();
			if(label != null) {
				label.text = mModel.GetCurrentMapInfo().Description;
			}
			else {
				Utility.DebugLogError("Can't Find UILabel.");
			}

			// player tweener pos
			GameObject target = GameObject.Find(mModel.m_sCurrentArea);
			Utility.DebugLog("Current area " + mModel.m_sCurrentArea);
			if(target != null) {
				// Area positions are scaled by the map frame's local scale, so an area at x=100 in
				// a frame scaled 0.5 puts the marker at x=50. With no frame, the scale stays 1.
				float _scale_x = 1;
				float _scale_y = 1;
				if (mMapFrame != null) {
					_scale_x = mMapFrame.transform.localScale.x;
					_scale_y = mMapFrame.transform.localScale.y;
				}
				mPlayer.transform.localPosition = 
					new Vector3(target.transform.localPosition.x*_scale_x, target.transform.localPosition.y*_scale_y, 
					mPlayer.transform.localPosition.z);
				// The tween is switched off so it cannot move the marker away from the position
				// just set.
				mPlayer.GetComponent<TweenPosition>().enabled = false;

				// target icon
				mPlayer.GetComponent<UISprite>().spriteName = Utility.GetPlayerIconSpriteName();
				Utility.DebugLog("pos: " + target.transform.localPosition.x + target.transform.localPosition.y + target.transform.localPosition.z);
			}
			else {
				Utility.DebugLogError("Can't Find Area.");
			}

			// disable desable area
			SetAreaStatus();

			if(mTutorial != null)
			{
				mTutorial.TutorialChkActive("MapUI");
			}

			StartCoroutine(WaitForGC());
		}
	}

	/// <summary>
	/// Waits one frame before trying garbage collection.
	/// </summary>
	IEnumerator WaitForGC(){
		yield return 1;
		NvGlobalFunc.TryToGC();
	}
	
	private void Start() {
		(NvSoundController.getInstance("NvSoundController") as NvSoundController).PlayBgm("bgm_world", 0.2f, 0.5f);
	}

	/// <summary>
	/// Each area with Status 1 is looked up by name under Panel/Anchor/MapItem. Its scale button is
	/// disabled and its first child widget is dimmed to 35% grey. Missing objects or components are
	/// skipped, and areas with any other status are left as they are.
	/// </summary>
	public void SetAreaStatus() {
		Utility.DebugLog("Set Area Status.");

		Dictionary<string, WorldMapDTO> mapinfo =  mModel.GetMapInfo();
		foreach(string key in mapinfo.Keys) {
			if(mapinfo[key].Status == 1) { 
				// desabled
				Transform chn_obj = gameObject.transform.Find("Panel/Anchor/MapItem/" + key);
				if (chn_obj != null) {
					UIButtonScale but = chn_obj.gameObject.GetComponent<UIButtonScale>();
					if (but != null) {
						but.enabled = false;
					}
					
					UIWidget wid = chn_obj.GetComponentInChildren<UIWidget>();
					if (wid != null) {
						wid.color = new Color(0.35f, 0.35f, 0.35f, 1.0f);
					}
				}
			}
		}
	}

	// ---------------------------------------------------------------
	// Request
	// ---------------------------------------------------------------
	public void requestWorldMapData() {
		registerDataObserver ((uint)NetworkUtils.ENetworkCmd.eNC_MSG_GET_WORLD_MAP, new dataObserver (Init));
		mModel.requestNetworkMessage((uint)NetworkUtils.ENetworkCmd.eNC_MSG_GET_WORLD_MAP);
	}

	private void Update() {
		// Spins the swirl at 90 degrees per second about its forward axis, independent of frame
		// rate.
		mSwirl.Rotate(Vector3.forward*90*Time.deltaTime);
	}
	
	public void ClickArea(GameObject obj) {
		Utility.DebugLog("&&&&&&&&============>>>>>>  OnClick: " + gameObject.name + " mModel.m_sCurrentArea :  " + mModel.m_sCurrentArea + "  obj.name: " + obj.name + "  mModel.GetMapInfo(" + obj.name + ").Status: " + mModel.GetMapInfo(obj.name).Status +  "  mbGotoBattle: " + mbGotoBattle);

		// A move starts only for a different area whose Status is 0, and only while no move or
		// area entry is under way. mbMoving stays true until OnFinishMove runs.
		if(mModel.m_sCurrentArea != obj.name && mModel.GetMapInfo(obj.name).Status == 0 && mbGotoBattle == false && mbMoving == false) {
			Utility.DebugLog("mModel.m_sCurrentArea != obj.name && mModel.GetMapInfo(obj.name).Status == 0 && !mbGotoBattle");
			UILabel label = mText.GetComponent<UILabel>();
			if(label != null) {
				label.text = mModel.GetMapInfo(obj.name).Description;
			}
			// The current area changes at click time, before the tween ends. OnEnter refuses to
			// act while mbMoving is set.
			mModel.m_sCurrentArea = obj.name;
			MoveTo(mModel.m_sCurrentArea);
			mbMoving = true;
		}
	}
	
	public void ClickBack(GameObject obj) {
		Utility.DebugLog("Back Click.");

		// mbBack is set here and never cleared in this class, so the map is closed at most once.
		if(mbGotoBattle == false && mbBack == false) {
			mbBack = true;
			(MapSceneSingltonControler.getInstance("MapSceneSingltonControler") as MapSceneSingltonControler).Close();
			(NvSoundController.getInstance("NvSoundController") as NvSoundController).PlaySe("se_click", false);

			if(mTutorial != null)
			{
				mTutorial.TutorialSignClose("BigMapUI");
			}
		}
	}

	public void MoveTo(string area) {
		Utility.DebugLog("Move to: " + area);

		// area must name an object under Panel/Anchor/MapItem, because target is used without a
		// null check. The move uses the same frame scaling as Init and lasts 1.3 seconds.
		Transform target = gameObject.transform.Find("Panel/Anchor/MapItem/" + area);
		float _scale_x = 1;
		float _scale_y = 1;
		if (mMapFrame != null) {
			_scale_x = mMapFrame.transform.localScale.x;
			_scale_y = mMapFrame.transform.localScale.y;
		}
		UITweener tween = TweenPosition.Begin(mPlayer, 1.3f, 
			new Vector3(target.transform.localPosition.x*_scale_x, target.transform.localPosition.y*_scale_y, mPlayer.transform.localPosition.z)
		);
		
		// When the tween ends, OnFinishMove is called on this object by name, and it clears
		// mbMoving.
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "OnFinishMove";

		(NvSoundController.getInstance("NvSoundController") as NvSoundController).PlaySe("se_move", false);

		Utility.DebugLog("Move Begin. ");
	}
	
	public void OnFinishMove(UITweener tween) {
		Utility.DebugLog("Move Finish. ");

		// Removes the finished tween component and allows area clicks again.
		Destroy(tween);
		mbMoving = false;

	}

	public void OnFinishBack(UITweener tween) {
		Utility.DebugLog("Back Finish. ");
	}

	public void OnEnter(GameObject obj) {
		if(mTutorial != null)
		{
			mTutorial.TutorialCloseMsg2();
		}

		Utility.DebugLog("Call API");
		// Entry is refused while moving, entering or leaving. mbGotoBattle stays set, which also
		// blocks ClickArea and ClickBack, until Init clears it on a new map reply.
		if(mbMoving == false && mbGotoBattle == false && mbBack == false) {
			mbGotoBattle = true;


			// save currentRunningArea
			PlayerPrefs.SetInt(msRegionId_key, mModel.GetCurrentRegionId());
			
			NvPlayerManager.getInstance().SetCurrentArea(mModel.m_sCurrentArea);

			(AreaSceneSingltonControler.getInstance("AreaSceneSingltonControler") as AreaSceneSingltonControler).Open(false, null, null);
			(NvSoundController.getInstance("NvSoundController") as NvSoundController).PlaySe("se_click", false);
		}
	}

	protected void OnDestroy() {
		NvGlobalFunc.SetLockLitTime();
	}
}
