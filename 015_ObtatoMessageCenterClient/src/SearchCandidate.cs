/*
 * Wraps either a plain search text or a drive data item as one search suggestion, so both kinds
 * can sit in one grouped list; IsData tells which kind it is, and Title and GroupTitle switch on
 * it.
 */
namespace Obtato.MessageCenter.Client
{
    public class SearchCandidate
    {
        private string searchText = null;

        public SearchCandidate(string searchText)
        {
            this.searchText = searchText;

        }

        public SearchCandidate(ObtatoDriveDataViewModel data)
        {
            Data = data;
        }


        /// <summary>
        /// Text candidates show the constructor's text, and all of them share the fixed FAQ group
        /// title; data candidates use the data's display name and are grouped by office name.
        /// </summary>
        public string Title
        {
            get
            {
                if (IsData == false)
                {
                    return searchText;
                }
                else
                {
                    return Data.DisplayDataName;
                }
            }
        }



        public string GroupTitle
        {
            get
            {
                if (IsData == false)
                {
                    return "よくある質問（FAQ）";
                }
                else
                {
                    return Data.DisplayOfficeName;
                }
            }
        }

        public ObtatoDriveDataViewModel Data
        {
            get;
            private set;
        }

        /// <summary>
        /// Passing null to the data constructor gives a candidate with IsData false and a null
        /// Title.
        /// </summary>
        public bool IsData
        {
            get
            {
                return Data != null;
            }
        }
    }
}
