/*
 * Drives a scrolling strip of three tiles under an animated sprite. Start scales the clip panel's
 * size components by the screen ratio and snaps panel and sprite to their anchors; one frame later
 * the sprite gets its camera, idle animation 1, and is hidden. While PlayRun(true) is set, Update
 * slides this transform left 200 units per second, and every 900 units moves list[0] 900 past
 * list[2] and rotates the array, so a tile recycles every 4.5 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class NvRaidBossSpriteAnim : MonoBehaviour
{	
	private float distance=0;
	
	private Transform trans;
	public GameObject[] list;
	public PackedSprite sprite;
	
	public UIPanel AnimPanel;
	
	public Transform panelbase;
	public Transform animbase;
		
	
	
	void Start()
	{
		trans = this.transform;
		
		
		StartCoroutine(WaitSetCamera());
		
		Vector4 cr = AnimPanel.clipRange;
		cr.z = cr.z * Utility.GetScreenRatio().x;
		cr.w = cr.w * Utility.GetScreenRatio().y;
		AnimPanel.clipRange = cr;
		
		AnimPanel.gameObject.transform.position = panelbase.position;
		sprite.gameObject.transform.position = animbase.position;
		
		
	}
	
	private IEnumerator WaitSetCamera()
	{
		yield return null;	
		this.sprite.RenderCamera = NGUITools.FindInParents<Camera>(this.gameObject);	
		this.sprite.PlayAnim(1);
		sprite.gameObject.SetActive(false);
	}
	
	private float speed = 200;
	
	private bool isRun = false;
	void Update()
	{			
		if(isRun)
		{
			float deltaspeed = speed* Time.deltaTime;
			
			distance+=deltaspeed;
			
			if(distance > 900)
			{
				distance -= 900;
				
				list[0].transform.localPosition = new Vector3(list[2].transform.localPosition.x + 900,0,0);
				
				GameObject temp = list[0];
				list[0] = list[1];
				list[1] = list[2];
				list[2] = temp;
			}
			
			transform.localPosition = new Vector3(transform.localPosition.x - deltaspeed,0,transform.localPosition.z);
		}
	}
	
	//隐藏 救世主
	public void HideRole(bool flag)
	{
		sprite.gameObject.SetActive(!flag);
	}
	
	public void PlayRun(bool flag)
	{
		isRun = flag;
		if(isRun)
		{
			sprite.PlayAnim(0);
		}
		else
		{
			sprite.PlayAnim(1);
		}
		
	}

}
