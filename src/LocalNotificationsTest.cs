/*
 * Debug GUI button that schedules an Android local notification through Prime31's EtceteraAndroid
 * seven seconds ahead, with text picked by the game language, and logs the returned notification
 * id.
 */
using UnityEngine;
using Prime31;


public class LocalNotificationsTest : MonoBehaviour
{
	void OnGUI()
	{
		if( GUILayout.Button( "Notification in 7s" ) )
		{
			// square brackets are not supported and will crash the activity.
			var config = new AndroidNotificationConfiguration( 7, "A Blind Legend", 
                GameController.current.gameData.lang == Lang.FR?
			                                                  "Vous avez fait le plein de vies !" : "Your free lives counter is full!"/* no []'s */, "")
			{
				smallIcon = "small_icon",
				largeIcon = "large_icon"
			};
			var notificationId = EtceteraAndroid.scheduleNotification( config );
			Debug.Log( "notificationId: " + notificationId );
		}
	}
}
