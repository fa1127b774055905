namespace CaldeTo.Droid.Activities
{
    public partial class SyvatorActivity
    {
        /// <summary>
        /// True once the add-item sheet's minus, plus and add-to-cart buttons (removeBtn, addBtn,
        /// addToCartBtn) have their handlers: OnCreate sets it when it could wire them (an item
        /// was already selected), else ShowAddPopup wires them on its first call and sets it. So
        /// each screen's sheet has one set of handlers, and a tap acts once.
        /// </summary>
        bool _addSheetWired;
    }
}
