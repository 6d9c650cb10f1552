namespace Autodesk.MigrationAssistant.View
{
    class SuggestionItem
    {
        string mSuggestion;
        bool misSuggetion4Mfg;
        public SuggestionItem(string Suggestion , bool isSuggetion4Mfg)
        {
            mSuggestion = Suggestion;
            misSuggetion4Mfg = isSuggetion4Mfg;
        }

        /// <summary>
        /// Returns only the suggestion text, so lists showing the item display just that.
        /// </summary>
        public override string ToString()
        {
            return mSuggestion;
        }
    }
}
