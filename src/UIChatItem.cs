/*
 * Copies the user, time and content texts and the user id from the given item into this chat row.
 */
using UnityEngine;

public class UIChatItem : MonoBehaviour {
	public GameObject chatBT;
	public UILabel user;
	public UILabel time;
	public UILabel contex;
	
	public string userid;
	
	public void CopyTo(UIChatItem newitem)
	{
		user.text = newitem.user.text;
		time.text = newitem.time.text;
		contex.text = newitem.contex.text;
		userid = newitem.userid;
	}
}
