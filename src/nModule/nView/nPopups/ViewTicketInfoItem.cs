/*
 * List row that writes a TicketInfo's number into its TicketNumber text when Model is set. Both
 * TicketNumber and the model must be non-null at that point.
 */
using UnityEngine;
using UnityEngine.UI;

namespace nModule.nView.nPopups
{
    public class ViewTicketInfoItem : MonoBehaviour
    {
        private ViewTicketInfo.TicketInfo mModel;

        public Text TicketNumber;

        public ViewTicketInfo.TicketInfo Model
        {
            set { ModelSet(value); }
            get { return mModel; }
        }

        private void ModelSet(ViewTicketInfo.TicketInfo model)
        {
            mModel = model;
            TicketNumber.text = mModel.Number.ToString();
        }
    }
}
