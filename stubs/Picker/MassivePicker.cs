// Stand-in for the Massive picker asset (namespace Picker): a plain stand-in; the picker's items are the MassiveZoomPickerItem objects under its content, one position each (it is a ScrollRect, as in the asset), and scrolling selects one.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Picker
{
    public class MassiveZoomPickerItem : MonoBehaviour
    {
        protected virtual void Awake() { }

        /// <summary>Fills the item for its position in the picker.</summary>
        public virtual void SetItemContents(MassivePickerScrollRect scrollRect, int itemIndex) { }
    }

    public class MassivePickerScrollRect : ScrollRect
    {
        /// <summary>Raised when the selection changes (the scene wires the game's handler here).</summary>
        public UnityEvent onSelectionChanged = new UnityEvent();
        int position;

        /// <summary>The items, in order: the MassiveZoomPickerItem objects under the content (or under the picker when it has no content).</summary>
        public List<MassiveZoomPickerItem> Items { get { return new List<MassiveZoomPickerItem>(ItemRoot().GetComponentsInChildren<MassiveZoomPickerItem>(true)); } }

        Transform ItemRoot() { return content != null ? (Transform)content : transform; }

        public GameObject selectedItem
        {
            get
            {
                List<MassiveZoomPickerItem> items = Items;
                return position < items.Count ? items[position].gameObject : null;
            }
        }

        void Start() { FillItems(); }

        void FillItems()
        {
            List<MassiveZoomPickerItem> items = Items;
            for (int i = 0; i < items.Count; i++) items[i].SetItemContents(this, i);
        }

        public int GetScrollPosition() { return position; }

        /// <summary>Selects the item at the position (kept within the items) and raises onSelectionChanged when it changes.</summary>
        public void ScrollTo(int index, bool animate)
        {
            int count = Items.Count;
            if (count == 0) return;
            index = Mathf.Clamp(index, 0, count - 1);
            FillItems();
            if (index == position) return;
            position = index;
            onSelectionChanged.Invoke();
        }
    }
}
