/*
 * Provides one lazily created shared instance that carries an install-event flag callers can set
 * and read.
 */
using UnityEngine;
using LINE;
using NetworkUtils;



public class LinePlatformEvent{
	static LinePlatformEvent _inst = null;
	public bool IsInstallEventEnd = false;

	public static LinePlatformEvent Inst{
		get{
			if(_inst == null){
				_inst = new LinePlatformEvent();
			}
			return _inst;
		}
	}
	public void TryInstallEvt()
	{
	}
}
