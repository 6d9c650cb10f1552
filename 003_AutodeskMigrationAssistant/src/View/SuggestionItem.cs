/*
 * Pairs a suggestion text with a flag. ToString returns the text, so a list showing these items
 * displays the suggestion.
 */
namespace Autodesk.MigrationAssistant.View
{
    class SuggestionItem
    {
        string mSuggestion;
        bool mIsSuggestion4Mfg;
        public SuggestionItem(string suggestion, bool isSuggestion4Mfg)
        {
            mSuggestion = suggestion;
            mIsSuggestion4Mfg = isSuggestion4Mfg;
        }

        public override string ToString()
        {
            return mSuggestion;
        }
    }
}
