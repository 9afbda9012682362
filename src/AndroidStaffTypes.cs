/// <summary>
/// Declares a parameterless callback delegate and a set of integer-backed enums for camera formats,
/// months, dialog results, quests, achievements, activity and status codes, leaderboards,
/// connections, matches, logging, requests, banners and purchase resolutions. None of these types
/// holds state or logic. Several enums take their member values from another enum, so each such
/// pair must stay aligned. Where members have explicit numbers, those numbers are the values any
/// integer cast to or from the enum will produce.
/// </summary>
public delegate void ElapsedEventHandler();

	public enum AndroidCameraImageFormat {
		JPG,
		PNG
	}

	/// <summary>
	/// JANUARY is 0, so a month numbered 1 to 12 needs one subtracted before it is cast to this
	/// enum.
	/// </summary>
	public enum AndroidMonth {
		JANUARY,
		FEBRUARY,
		MARCH,
		APRIL,
		MAY,
		JUNE,
		JULY,
		AUGUST,
		SEPTEMBER,
		OCTOBER,
		NOVEMBER,
		DECEMBER
	}

	public enum AndroidDialogResult {
		YES = 0,
		NO = 1,
		RATED = 2,
		REMIND = 3,
		DECLINED = 4,
		CLOSED = 5,
	}

	/// <summary>
	/// The first six members copy GP_QuestState's values 1 to 6. The two extra selectors use 101
	/// and 102, which no quest state has, so casting them to GP_QuestState gives unnamed values.
	/// </summary>
	public enum GP_QuestsSelect {
		SELECT_UPCOMING = GP_QuestState.STATE_UPCOMING,
		SELECT_OPEN     = GP_QuestState.STATE_OPEN,
		SELECT_ACCEPTED = GP_QuestState.STATE_ACCEPTED,
		SELECT_COMPLETED = GP_QuestState.STATE_COMPLETED,
		SELECT_EXPIRED = GP_QuestState.STATE_EXPIRED,
		SELECT_FAILED = GP_QuestState.STATE_FAILED,
		SELECT_COMPLETED_UNCLAIMED = 101,
		SELECT_ENDING_SOON = 102
	}

	public enum GP_QuestState  {
		STATE_UPCOMING = 1,
		STATE_OPEN = 2,
		STATE_ACCEPTED = 3,
		STATE_COMPLETED = 4,
		STATE_EXPIRED = 5,
		STATE_FAILED = 6
	}


	public enum GPAchievementType {
		TYPE_STANDARD = 0,
		TYPE_INCREMENTAL = 1
	}


	public enum GPAchievementState {
		STATE_UNLOCKED = 0,
		STATE_REVEALED = 1,
		STATE_HIDDEN = 2
	}

	
	/// <summary>
	/// The first three codes alias AdroidActivityResultCodes (-1, 0 and 1). The codes specific to
	/// this enum run from 10001 to 10008, above that range.
	/// </summary>
	public enum GP_GamesActivityResultCodes {
		RESULT_OK = AdroidActivityResultCodes.RESULT_OK,
		RESULT_CANCELED = AdroidActivityResultCodes.RESULT_CANCELED,
		RESULT_FIRST_USER = AdroidActivityResultCodes.RESULT_FIRST_USER,
		RESULT_RECONNECT_REQUIRED = 10001,
		RESULT_SIGN_IN_FAILED = 10002,
		RESULT_LICENSE_FAILED = 10003,
		RESULT_APP_MISCONFIGURED = 10004,
		RESULT_LEFT_ROOM = 10005,
		RESULT_NETWORK_FAILURE = 10006,
		RESULT_SEND_REQUEST_FAILED = 10007,
		RESULT_INVALID_ROOM = 10008
	}

	public enum AdroidActivityResultCodes {
		RESULT_OK = -1,
		RESULT_CANCELED = 0,
		RESULT_FIRST_USER = 1
	}


	/// <summary>
	/// Codes 8 to 13 are unused. The write and key errors start at 2000, apart from the general
	/// statuses.
	/// </summary>
	public enum GP_AppStateStatusCodes {
		STATUS_OK = 0,
		STATUS_INTERNAL_ERROR = 1,
		STATUS_CLIENT_RECONNECT_REQUIRED = 2,
		STATUS_NETWORK_ERROR_STALE_DATA = 3,
		STATUS_NETWORK_ERROR_NO_DATA = 4,
		STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
		STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,
		STATUS_DEVELOPER_ERROR = 7,
		STATUS_INTERRUPTED = 14,
		STATUS_TIMEOUT = 15,
		STATUS_WRITE_OUT_OF_DATE_VERSION=2000,
		STATUS_WRITE_SIZE_EXCEEDED=2001,
		STATUS_STATE_KEY_NOT_FOUND = 2002,
		STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003
	}

	public enum GPCollectionType {
		GLOBAL = 0,
		FRIENDS = 1
	}

	public enum GPBoardTimeSpan {
		TODAY = 0,
		WEEK = 1,
		ALL_TIME = 2
	}


	public enum GPConnectionState {
		STATE_UNCONFIGURED = 0,
		STATE_DISCONNECTED = 1,
		STATE_CONNECTING = 2, 
		STATE_CONNECTED = 3
	}

	
	public enum GP_InvitationType {
		INVITATION_TYPE_REAL_TIME = 0,
		INVITATION_TYPE_TURN_BASED = 1
	}

	public enum GP_QuestSortOrder {
		SORT_ORDER_RECENTLY_UPDATED_FIRST = 0,
		SORT_ORDER_ENDING_SOON_FIRST = 1
	}
	
	/// <summary>
	/// The numbering here is the reverse of GPCollectionType (GLOBAL is 1 and FRIENDS is 0), so
	/// casting one enum to the other through its number swaps global and friends.
	/// </summary>
	public enum GK_CollectionType {
		GLOBAL = 1,
		FRIENDS = 0
	}

	/// <summary>
	/// The values match GPBoardTimeSpan's numbers, although the members are listed in the reverse
	/// order.
	/// </summary>
	public enum GK_TimeSpan {
		ALL_TIME = 2,
		WEEK = 1,
		TODAY = 0
	}

	public enum GK_TurnBasedMatchOutcome {
		None = 0,
		Quit = 1,
		Won = 2,
		Lost = 3,
		Tied = 4,
		TimeExpired = 5,
		First = 6,
		Second = 7,
		Third = 8,
		Fourth = 9
	}

	public enum GK_TurnBasedParticipantStatus {
		Unknown = 0,
		Invited = 1,
		Declined = 2,
		Matching = 3,
		Active = 4,
		Done = 5
	}

	public enum GK_TurnBasedMatchStatus {
		Unknown = 0,
		Open = 1,
		Ended = 2,
		Matching = 3
	}

	public enum GK_PlayerConnectionState {
		Unknown = 0,
		Connected = 1,
		Disconnected = 2	
	}

	public enum GK_PhotoSize {
		GKPhotoSizeSmall  = 0,
		GKPhotoSizeNormal = 1
	}

	public enum GPLogLevel  {
		VERBOSE = 0,
		INFO = 1,
		WARNING = 2,
		ERROR = 3
	}

	public enum GPGameRequestType {
		TYPE_GIFT = 1,
		TYPE_WISH = 2
	}

	public enum GADBannerSize {
		BANNER = 1,
		SMART_BANNER = 2,
		FULL_BANNER = 3,
		LEADERBOARD = 4,
		MEDIUM_RECTANGLE = 5
	}


	public enum GK_MatchType {
		TurnBased = 0,
		RealTime = 1 
	}

	public enum GK_InviteRecipientResponse {
		Accepted = 0,
		Declined = 1,
		Failed = 2,
		Incompatible = 3,
		UnableToConnect = 4,
		NoAnswer = 5
	}

	/// <summary>
	/// Reliable is 0 and unreliable is 1 here, the same as in GP_RTM_PackageType and
	/// GP_RTM_MessageType.
	/// </summary>
	public enum GK_MatchSendDataMode {
		RELIABLE = 0,
		UNRELIABLE = 1
	}

	public enum GP_RTM_PackageType {
		RELIABLE = 0,
		UNRELIABLE = 1
	}

	public enum GP_RTM_MessageType {
		Reliable = 0,
		Unreliable = 1
	}

	public enum GADInAppResolution {
		RESOLUTION_SUCCESS,
		RESOLUTION_FAILURE,
		RESOLUTION_INVALID_PRODUCT,
		RESOLUTION_CANCELLED
	}
