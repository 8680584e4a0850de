/*
 * Keeps a list of EditorLabel objects mirrored in a ListBox. Every insert, remove or clear
 * re-sorts the stored labels by value through their CompareTo and rebuilds the ListBox items, and
 * inserts and removes then adjust the selection.
 */
namespace AlveTra.AutoAnalysis.Labels
{
    using System.Windows.Forms;
    using System;
    using RaldeNia.Windows.Forms;

    /// <summary>
    /// Represents the collection of labels available for a particular axis.
    /// </summary>
    public class EditorLabelCollection : System.Collections.CollectionBase
    {
        #region Constructors
        internal EditorLabelCollection (ListBox lsbLabelValues)
        {
            _lsbLabelValues = lsbLabelValues;
        }
        #endregion

        #region CollectionBase overrides
        protected override void OnInsertComplete (int index, object label)
        {
            base.OnInsertComplete (index, label);
            // Selects the label just added; after sorting, its place in the list may differ from
            // index.
            this.RefreshListBox();
            _lsbLabelValues.SelectedIndex = _lsbLabelValues.Items.IndexOf( label );
        }

        protected override void OnRemoveComplete (int index, object label)
        {
            base.OnRemoveComplete (index, label);
            this.RefreshListBox();
            // Keeps the selection at the removed position, clamped to the last item; when the list
            // becomes empty this sets -1, leaving nothing selected.
            _lsbLabelValues.SelectedIndex = Math.Min( index, _lsbLabelValues.Items.Count - 1 );
        }

        protected override void OnClearComplete ()
        {
            base.OnClearComplete ();
            this.RefreshListBox();
        }
        #endregion

        #region Methods
        internal void RefreshListBox()
        {
            // Sorting the inner list also changes which label the indexer returns for a given
            // index.
            this.InnerList.Sort();
            // BeginUpdate and EndUpdate stop the ListBox from repainting while all items are
            // replaced.
            _lsbLabelValues.BeginUpdate();
            _lsbLabelValues.Items.Clear();

            foreach (EditorLabel label in this)
            {
                _lsbLabelValues.Items.Add( label );
            }
            _lsbLabelValues.EndUpdate();
        }

        public void Add(EditorLabel label)
        {
            this.List.Add(label);
        }

        public void Remove(EditorLabel label)
        {
            this.List.Remove(label);
        }
        #endregion

        #region Properties
        public EditorLabel this [int index]
        {
            get { return (EditorLabel)InnerList [index]; }
        }
        #endregion

        #region Fields
        ListBox _lsbLabelValues;
        #endregion
    }
}
