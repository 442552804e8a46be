/*
 * Declares the contract for inspecting and driving an instrument's softkey panel, plus the key and
 * button-kind enums it uses. Softkeys are addressed either by Int32 position or by name. Lookups
 * return names, selection state, button kind, help ids and SCPI strings, and separate members
 * activate keys or open and close help. SoftKeyType returns a SoftKeyVariants value, and
 * ActivateHardkey takes a KeyType.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Agilent.SA.Web
{
    public interface IHelpDiagnostics
    {
        #region debuggingHelpersWillBeRemoved
        string CurrentPanelName { get; }
        string SoftKeyName(Int32 position);
        StringCollection CurrentSoftKeyNames();
        /// <summary>
        /// Each Int32 key maps to a string/Boolean pair, the same two kinds that SoftKeyName and
        /// IsSoftkeySelected return for a single position.
        /// </summary>
        IDictionary<Int32, KeyValuePair<string, Boolean>> CurrentSoftKeySelectedStatus();
        Boolean IsSoftkeySelected(Int32 position);

        SoftKeyVariants SoftKeyType(Int32 position);
        void Enable(Int32 position, Boolean enablestate);

        Int32 KeyHelpIdByPosition(Int32 position);
        Int32 KeyHelpIdByName(string nameofKey);
        Int32 HardKeyHelpId(HardKeysWithoutSoftPanels keyEntry);


        /// <summary>
        /// Command and query lookups each have a position overload and a name overload, and both
        /// return a StringCollection, so one key can yield several strings.
        /// </summary>
        StringCollection KeyScpiCommand(Int32 position);
        StringCollection KeyScpiCommand(string keyName);
        StringCollection KeyScpiQuery(Int32 position);
        StringCollection KeyScpiQuery(string keyName);

        Int32 PanelHelpId();
        #endregion

        #region Interaction with the support system; Only use when WPF help is active

        //basic ways of activating buttons
        void Activate(Int32 position);
        void Activate(string name);
        /// <summary>
        /// Takes the full KeyType set, while HardKeyHelpId takes the separate
        /// HardKeysWithoutSoftPanels enum; the two are distinct types with no conversion between
        /// them.
        /// </summary>
        void ActivateHardkey(KeyType entry);

        //help authoring functions
        void InitiateHelp();
        void CloseHelp();

        void Local();
        #endregion
    }


    public enum KeyType
    {
        /// <summary>
        /// None is -1 and the named keys run 1 to 73 without gaps, so no member has the value 0.
        /// </summary>
        None = -1,
        SoftKey1 = 1,
        SoftKey2 = 2,
        SoftKey3 = 3,
        SoftKey4 = 4,
        SoftKey5 = 5,
        SoftKey6 = 6,
        SoftKey7 = 7,

        Frequency = 8,
        Amplitude = 9,
        Span = 10,
        InputOutput = 11,
        ViewDisplay = 12,
        TraceDetector = 13,
        AutoCouple = 14,
        Bw = 15,
        Source = 16,
        Mode = 17,
        Meas = 18,
        ModeSetup = 19,
        MeasSetup = 20,
        Trigger = 21,
        ControlSweep = 22,
        Restart = 23,
        Single = 24,
        Continuous = 25,
        Marker = 26,
        PeakSearch = 27,
        MarkerTo = 28,
        MarkerFunction = 29,
        System = 30,
        ModePreset = 31,
        QuickSave = 32,
        UserPreset = 33,
        Save = 34,
        File = 35,
        Recall = 36,
        Print = 37,
        Cancel = 38,
        Delete = 39,
        Backspace = 40,
        Number9 = 41,
        Number8 = 42,
        Number7 = 43,
        Number6 = 44,
        Number5 = 45,
        Number4 = 46,
        Number3 = 47,
        Number2 = 48,
        Number1 = 49,
        Number0 = 50,
        Decimal = 51,
        Minus = 52,
        TabBack = 53,
        Tab = 54,
        Up = 55,
        Down = 56,
        Left = 57,
        Right = 58,
        Enter = 59,
        ReturnMenu = 60,
        RpgUp = 61,
        RpgDown = 62,
        Select = 63,
        SplitScreen = 64,
        FullWindow = 65,
        ZoomWindow = 66,
        NextWindow = 67,
        Mute = 68,
        VolumeUp = 69,
        VolumeDown = 70,

        Ctrl = 71,
        Alt = 72,
        Help = 73
    }

    /// <summary>
    /// Values run 0 to 19 without gaps, so default(SoftKeyVariants) is ActiveFunctionButton, not
    /// Unknown.
    /// </summary>
    public enum SoftKeyVariants
    {
        ActiveFunctionButton = 0,
        ActiveOneOfNSelectionButton = 1,
        AlertGreenButton = 2,
        AlertImmediateActionButton = 3,
        AlertOneOfNSelectionButton = 4,
        AutoButton = 5,
        AutoOneOfNButton = 6,
        BinaryRotaryButton = 7,
        BranchButton = 8,
        BranchButtonIndirect = 9,
        GreenButton = 10,
        ImmediateActionButton = 11,
        ImmediateActionButtonWithImage = 12,
        MoreButton = 13,
        OneOfNBranchButton = 14,
        OneOfNFanoutButton = 15,
        OneOfNSelectionBranchButton = 16,
        OneOfNSelectionButton = 17,
        RotaryButton = 18,
        Unknown = 19
    }

}
