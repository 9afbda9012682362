/*
 * At start, cancels every pending local notification and schedules one new notification with a
 * delay value of 60 * 60 * 24, so only that one remains pending.
 */
using UnityEngine;

public class MyLocalNotification : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        SA_Singleton<UM_NotificationController>.Instance.CancelAllLocalNotifications();

        SA_Singleton<UM_NotificationController>.Instance.ScheduleLocalNotification(
            "Space Stalker",
            "Deadly challenges and mysterious artefacts are waiting for you!",
            60 * 60 * 24
        );
    }
}
