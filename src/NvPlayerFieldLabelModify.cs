/*
 * Keeps a UILabel showing one named player field. It registers with the player manager in Start
 * and unregisters in OnDestroy.
 */
using UnityEngine;

public class NvPlayerFieldLabelModify : MonoBehaviour,IPlayerFieldValueListener{

	public string playerFieldName;
	public string formatString;
	
	private UILabel mLabel;		// must avoid call when awake
	
	// Use this for initialization
	void  Start ()
	{
		// The label is looked up in Start rather than in Awake, as the field comment requires.
		if(null == mLabel)
		{
			mLabel = gameObject.GetComponent<UILabel>();
		}
		
		// Registers only when a label exists and a field name is set; otherwise the label never
		// updates.
		if(null != mLabel && !string.IsNullOrEmpty(playerFieldName) )
		{
			//listen to the player attribute 
			NvPlayerManager.getInstance().AddPlayerValueListener(playerFieldName,this);
		}
	}

	void OnDestroy()
	{
		if(!string.IsNullOrEmpty(playerFieldName))
		{
			NvPlayerManager.getInstance().RemovePlayerValueListener(playerFieldName,this);
		}
	}

	#region IPlayerFieldValueListener implementation
	/// <summary>
	/// The format string is a localization key. When set, the localized text is formatted with {0}
	/// as the new value and {1} as the old value. When empty, the new value's ToString is shown.
	/// </summary>
	public void OnPlayerFieldValueChange (string fieldName, object oldValue, object newValue)
	{
		if(fieldName == playerFieldName)
		{
			Localization local = Localization.instance;
			string formatStr = string.IsNullOrEmpty(formatString)?
				string.Empty:local.Get(formatString);
			
			if(null!=mLabel)
			{
				if( formatStr == string.Empty)
					mLabel.text = newValue.ToString();
				else
				mLabel.text = string.Format(formatStr,newValue,oldValue);
			}
			
		}
	}
	#endregion
	
}
