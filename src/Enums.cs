/*
 * Declares the integer-valued enumerations shared across the Pmmi interfaces: consumables, feed
 * directions, hold and suspend states, recondition and runtime contradiction kinds, output
 * linking, lockable areas and die sets. It also declares FunctionID, which gives a number to every
 * interface method and notification. Every member has an explicit value, so reordering members
 * keeps their numbers, and a new member needs an unused one.
 */
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Pmmi
{
	/// <summary>
	/// Values run contiguously from 0 (Staple1) to 21 (Wire).
	/// </summary>
	public enum Consumable
	{
		Staple1 = 0,
		Staple2 = 1,
		TonerC = 2,
		TonerM = 3,
		TonerY = 4,
		TonerK1 = 5,
		TonerK2 = 6,
		Humidifier = 7,
		Glue = 8,
		InkC = 9,
		InkM = 10,
		InkY = 11,
		InkK = 12,
		InkMicr = 13,
		ColorgripLiquid = 14,
		InkOptional1 = 15,
		InkOptional2 = 16,
		Pml = 17,
		ConditioningWater = 18,
		TissuesLeft = 19,
		TissuesRight = 20,
		Wire = 21,
	}; // enum Consumable
	
	public enum FeedDirection
	{
		Sef = 0,
		Lef = 1,
	}; // enum FeedDirection
	
	/// <summary>
	/// Numbers run contiguously from 0 to 51 and are grouped by interface prefix. Each group opens
	/// with a __REMOVE_REF entry; the PMMI group has __CONNECT at 0 before it. Each group then
	/// lists the methods in the order the matching interface declares them, for example SETTINGS 9
	/// to 11 against GetSetting, SetSetting and GetPossibleValues in ISettings.
	/// </summary>
	public enum FunctionID : int
	{
		PMMI__CONNECT = 0,
		PMMI__REMOVE_REF = 1,
		PMMI_GET_SETTINGS_SERVER = 2,
		PMMI_GET_PRINTER_STATE = 3,
		PMMI_GET_TRANSACTION_PRINTING_CONTROL = 4,
		PMMI_GET_FINISHING = 5,
		PMMI_GET_PERFORMANCE = 6,
		PMMI_GET_SCHEDULE_INFO = 7,
		SETTINGS__REMOVE_REF = 8,
		SETTINGS_GET_SETTING = 9,
		SETTINGS_SET_SETTING = 10,
		SETTINGS_GET_POSSIBLE_VALUES = 11,
		PRINTERSTATE__REMOVE_REF = 12,
		PRINTERSTATE_REGISTER_PRINTER_STATE_OBSERVER = 13,
		PRINTERSTATE_UNREGISTER_PRINTER_STATE_OBSERVER = 14,
		PRINTERSTATE_SUSPEND_USER_HOLD_STATE = 15,
		PRINTERSTATE_RELEASE_USER_HOLD_STATE = 16,
		PRINTERSTATE_RESET_RECONDITIONING_ACTION = 17,
		PRINTERSTATE_SET_GENERAL_SETTINGS = 18,
		PRINTERSTATE_GENERATE_SAMPLE_SHEET = 19,
		PRINTERSTATENOTIFICATIONS__REMOVE_REF = 20,
		PRINTERSTATENOTIFICATIONS_USER_HOLD_STATE_CHANGED = 21,
		PRINTERSTATENOTIFICATIONS_RECONDITION_ACTION_LIST_CHANGED = 22,
		PRINTERSTATENOTIFICATIONS_RUNTIME_CONTRADICTION_LIST_CHANGED = 23,
		PRINTERSTATENOTIFICATIONS_GENERAL_SETTINGS_CHANGED = 24,
		PRINTERSTATENOTIFICATIONS_SAMPLE_SHEET_PENDING_CHANGED = 25,
		PRINTERSTATENOTIFICATIONS_CLEAN_SHEETS_HOURLY_USAGE_CHANGED = 26,
		TRANSACTIONPRINTINGCONTROL__REMOVE_REF = 27,
		TRANSACTIONPRINTINGCONTROL_RESUME = 28,
		TRANSACTIONPRINTINGCONTROL_REGISTER_TRANSACTION_PRINTING_OBSERVER = 29,
		TRANSACTIONPRINTINGCONTROL_UNREGISTER_TRANSACTION_PRINTING_OBSERVER = 30,
		TRANSACTIONPRINTINGNOTIFICATIONS__REMOVE_REF = 31,
		TRANSACTIONPRINTINGNOTIFICATIONS_STOPPED = 32,
		TRANSACTIONPRINTINGNOTIFICATIONS_REQUEST_TO_RESUME = 33,
		FINISHING__REMOVE_REF = 34,
		FINISHING_REGISTER_FINISHING_OBSERVER = 35,
		FINISHING_UNREGISTER_FINISHING_OBSERVER = 36,
		FINISHING_SET_POSTFUSING_ENABLED = 37,
		FINISHING_GET_POSTFUSING_ENABLED = 38,
		FINISHINGNOTIFICATIONS__REMOVE_REF = 39,
		FINISHINGNOTIFICATIONS_POSTFUSING_ENABLED_CHANGED = 40,
		PERFORMANCE__REMOVE_REF = 41,
		PERFORMANCE_REGISTER_PERFORMANCE_OBSERVER = 42,
		PERFORMANCE_UNREGISTER_PERFORMANCE_OBSERVER = 43,
		PERFORMANCENOTIFICATIONS__REMOVE_REF = 44,
		PERFORMANCENOTIFICATIONS_PERFORMANCE_PENALTY_CHANGED = 45,
		SCHEDULEINFO__REMOVE_REF = 46,
		SCHEDULEINFO_REGISTER_SCHEDULE_INFO_OBSERVER = 47,
		SCHEDULEINFO_UNREGISTER_SCHEDULE_INFO_OBSERVER = 48,
		SCHEDULEINFONOTIFICATIONS__REMOVE_REF = 49,
		SCHEDULEINFONOTIFICATIONS_OUTPUT_LINKING_CHANGED = 50,
		SCHEDULEINFONOTIFICATIONS_HIGH_VOLUME_MODE_CHANGED = 51,
	}; // enum FunctionID
	
	/// <summary>
	/// HoldState numbers differ from SuspendBoundary: SuspendBoundary.Sheet is 0 but
	/// SuspendingOnSheetBoundary is 1. A direct cast from a boundary therefore gives the wrong
	/// state; Sheet would become Released.
	/// </summary>
	public enum HoldState
	{
		Released = 0,
		SuspendingOnSheetBoundary = 1,
		SuspendingOnSetBoundary = 2,
		Suspended = 3,
	}; // enum HoldState
	
	public enum InsertType
	{
		No = 0,
		Cold = 1,
		Warm = 2,
	}; // enum InsertType
	
	public enum LockableArea
	{
		FixationModule = 0,
		PrintModule = 1,
	}; // enum LockableArea
	
	public enum OutputTrayLinking
	{
		Disabled = 0,
		Ordered = 1,
		Fast = 2,
	}; // enum OutputTrayLinking
	
	/// <summary>
	/// SpecContradictionInJob is 12 here but 2 in RuntimeContradictionType, so values cannot be
	/// converted between the two enums by number.
	/// </summary>
	public enum ReconditionActionType
	{
		CheckForDoublePrints = 0,
		RemoveSheets = 1,
		RemovePartialSet = 2,
		ReorderCyclicMediaAndRemovePartialSet = 3,
		ReorderCyclicMedia = 4,
		CleanSheet = 5,
		MissingSheetPossible = 6,
		ReprintSetNeededPossible = 7,
		DrumCleaningDone = 8,
		ReplaceJammedSheets = 9,
		SwitchOnAccessory = 10,
		ResolveSizeDetectionMismatch = 11,
		SpecContradictionInJob = 12,
		ErrorRecoverySuppressed = 13,
	}; // enum ReconditionActionType
	
	public enum RequestedDieSet
	{
		Punch = 0,
		Crease = 1,
		EwirePunch = 2,
	}; // enum RequestedDieSet
	
	/// <summary>
	/// Values run contiguously from 0 to 34, with FinishingTooThinToBind placed last rather than
	/// next to FinishingTooThickToBind at 29.
	/// </summary>
	public enum RuntimeContradictionType
	{
		AmbientTemperatureTooLow = 0,
		UnknownMpmInJob = 1,
		SpecContradictionInJob = 2,
		PerfectbindingImpossible = 3,
		SaddleStitchingImpossible = 4,
		KomMaintenanceRequired = 5,
		OutOfCredit = 6,
		NoStapledSetsWithHighVolumeMode = 7,
		OutputFull = 8,
		QaOutputFull = 9,
		FinisherOffline = 10,
		OutOfConsumable = 11,
		LowTemperatureEnabled = 12,
		TrayEmpty = 13,
		ExternalFeederOffline = 14,
		MediaNotAvailable = 15,
		TrayMediaNotAvailable = 16,
		MediaNotAssigned = 17,
		QaMediaNotAvailable = 18,
		ReplaceCuttingMat = 19,
		StackerTrayNotPresent = 20,
		PuncherDieSetNotPresent = 21,
		WasteContainerFull = 22,
		WasteContainerNotPresent = 23,
		StackerFrontDoorOpen = 24,
		OfflineFinishingBusy = 25,
		OutputTrayOpen = 26,
		ShadingAdjustmentMediaNotAvailable = 27,
		FinishingCurlJam = 28,
		FinishingTooThickToBind = 29,
		FinishingOutOfTrimRange = 30,
		FinishingOutOfSetHeight = 31,
		SecondFuserError = 32,
		AreaUnlocked = 33,
		FinishingTooThinToBind = 34,
	}; // enum RuntimeContradictionType
	
	/// <summary>
	/// SuspendBoundary is the argument type of IPrinterState.SuspendUserHoldState.
	/// </summary>
	public enum SuspendBoundary
	{
		Sheet = 0,
		Set = 1,
	}; // enum SuspendBoundary

} // namespace Ixvera.IFace.Pmmi
