/*
 * Loads an ad at start. On each Escape release it calls StartAppWrapper.onBackPressed with this
 * object's name and quits the application when that returns false.
 */
using UnityEngine;
using StartApp;

public class StartAppBackPlugin : MonoBehaviour
{

	void Start()
	{
		StartAppWrapper.loadAd();

	}

	void Update()
	{
		if( Input.GetKeyUp( KeyCode.Escape ) )
		{
			if( !StartAppWrapper.onBackPressed( gameObject.name ) )
				exit();
		}
	}
    
    
	void exit()
	{
		Application.Quit();
	}

}
