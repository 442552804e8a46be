using System;

namespace Agilent.SA.Web
{
    /// <summary>
    /// This are possible hardkeypresses for the SA Instrument.
    /// Please Note that Applications may provide alternative hardkeys that are no softkeys.
    /// Use the IHelpDiagnostics interface to retrieve the available hardkeypanel buttons.
    /// </summary>
    public enum HardKeysWithoutSoftPanels
    {
        /// <summary>
        /// Member names match KeyType names, but the numeric values differ; convert by name, not by
        /// casting.
        /// </summary>
        AutoCouple, Source, Restart, Single, Continuous, QuickSave, ModePreset, ModeSetup
    };

    public interface IFrontPanel
    {
        void KeyEntry(KeyType type);
        /// <summary>
        /// Declared the same way as KeyEntry but with an extra unlocked flag whose effect is
        /// decided on the instrument side.
        /// </summary>
        void KeyEntryEx(KeyType key, bool unlocked);
    }
}
