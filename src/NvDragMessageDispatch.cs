/*
 * Relays NGUI press, drag and scroll events from this object to a drag camera object. Only press
 * events also go to the slot object. DontRequireReceiver makes a target without a matching handler
 * a silent no-op.
 */
using UnityEngine;

public class NvDragMessageDispatch:MonoBehaviour
{
	
	public GameObject targetDragCamera = null;
	public GameObject targetSlot = null;
				
	void OnPress (bool pressed)
	{
		if (targetDragCamera != null)
			targetDragCamera.SendMessage ("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
		if (targetSlot != null)
			targetSlot.SendMessage ("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnDrag (Vector2 delta)
	{
		if (targetDragCamera != null)
			targetDragCamera.SendMessage ("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnScroll (float delta)
	{
		
		if (targetDragCamera != null)
			targetDragCamera.SendMessage ("OnScroll", delta, SendMessageOptions.DontRequireReceiver);
		
	}

}
