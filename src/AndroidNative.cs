/*
 * Declares plain enums for plugin settings and results. Some members are numbered implicitly from
 * 0 and some are given explicit numbers.
 */
using UnityEngine;

/// <summary>
/// Yes is 0, so an AN_Bool left at its default value reads as Yes.
/// </summary>
public enum AN_Bool {
	Yes,
	No
}

public enum AN_CameraCaptureType {
    Thumbnail,
    FullSizePhoto
}

public enum AN_InAppType {
	Consumable,
	NonConsumable,
	Subscription
}

/// <summary>
/// Numbering starts at 1, so the default value 0 of this enum matches no named member.
/// </summary>
public enum AN_SoomlaEventType {
	SOOMLA_EVENT_STARTED = 1,
	SOOMLA_EVENT_FINISHED = 2,
	SOOMLA_EVENT_CNACELED = 3,
	SOOMLA_EVENT_FAILED = 4
}

/// <summary>
/// This enum also has no member for 0.
/// </summary>
public enum AN_SoomlaSocialProvider {
	FACEBOOK = 1,
	TWITTER = 2,
	GOOGLE = 3,
	INSTAGRAM = 4
}

public enum AN_PlusBtnSize {
   SIZE_SMALL,	
   SIZE_MEDIUM, 
   SIZE_TALL, 
   SIZE_STANDARD
}

public enum AN_PlusBtnAnnotation {
   ANNOTATION_NONE = 0, 
   ANNOTATION_BUBBLE = 1, 
   ANNOTATION_INLINE = 2
}

/// <summary>
/// The members are numbered implicitly from 0 to 9, with RESULT_LICENSED as 0 and ERROR_UNKNOWN as
/// 9.
/// </summary>
public enum AN_LicenseRequestResult {
	RESULT_LICENSED,
	RESULT_RETRY,
	RESULT_NOT_LICENSED,
	ERROR_CHECK_IN_PROGRESS,
	ERROR_INVALID_PACKAGE_NAME,
	ERROR_INVALID_PUBLIC_KEY,
	ERROR_MISSING_PERMISSION,
	ERROR_NON_MATCHING_UID,
	ERROR_NOT_MARKET_MANAGED,
	ERROR_UNKNOWN
}
