using UnityEngine;

public class NvUIListItem : NvUIBase {

	// Use this for initialization
	void Start () {
		
	}
	
	void OnPress ( bool isPressed  )
	{
		if( isPressed ){

		}
	}
}
