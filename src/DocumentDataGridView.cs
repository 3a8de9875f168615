/*
 * Fills a WinForms grid with one row per Article and sorts it, moving both jobs onto the grid's UI
 * thread when they are called from another thread. load and sort check InvokeRequired. They then
 * either call AddRows or innerSort directly or pass them through Control.Invoke, which blocks the
 * caller until the UI thread has run them. AddRows holds the _syncRoot lock while it disposes the
 * old thumbnails, clears the grid and rebuilds every row, so the grid's column order must match
 * the nine cells it adds per row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PelriRia 
{
    class DocumentDataGridView
    {
        private DataGridView dgv_list;
        /// <summary>
        /// Lock object taken by AddRows; it only serializes AddRows calls made through this same
        /// instance.
        /// </summary>
        private object _syncRoot;
        /// <summary>
        /// Created once in the constructor so that each cross-thread load reuses the same delegate
        /// for Invoke.
        /// </summary>
        DelegateAddRows _delegateAddRows;
        private int listtype = 1;
        public DocumentDataGridView(DataGridView _dgv_list,int _type)
        {
            listtype=_type;
            this._syncRoot = new object();
            dgv_list = _dgv_list;
            _delegateAddRows = new DelegateAddRows(this.AddRows);
        }
        /// <summary>
        /// Always returns true; from a worker thread, Invoke waits until the rows are built, so an
        /// exception thrown in AddRows is rethrown to the caller here.
        /// </summary>
        public bool load(List<Article>lists)
        {
            if (dgv_list.InvokeRequired)
            {
                dgv_list.Invoke(_delegateAddRows, new object[] { lists });
            }
            else
            {
                AddRows(lists);
            }
            return true;
        }

        private delegate void DelegateAddRows(List<Article> lists);
        private void AddRows(List<Article> lists)
        {
            lock (_syncRoot)
            {
                // Images in column 0 are disposed before Rows.Clear, because clearing the rows
                // does not dispose the bitmaps that AddRows stored as cell values.
                foreach (DataGridViewRow row in dgv_list.Rows)
                    if (row.Cells[0].Value is Image) ((Image)row.Cells[0].Value).Dispose();
                dgv_list.Rows.Clear();
                // Null or empty input leaves the grid empty rather than keeping the previous rows.
                if (lists == null || lists.Count <= 0)
                    return;
                for (int i = 0; i < lists.Count; i++)
                {
                    Article article=lists[i];
                    DataGridViewRow dgvr = new DataGridViewRow();
                    DataGridViewTextBoxCell dgv_textBoxCell = null;
                        // Column 0 depends on typeid: 0 gets a blank text cell, and any other
                        // value gets a zoomed thumbnail cell.
                        if (article.typeid == 0)
                        {
                            dgv_textBoxCell = new DataGridViewTextBoxCell();
                            dgv_textBoxCell.Value = " ";
                            dgvr.Cells.Add(dgv_textBoxCell);
                        }
                        else
                        {
                            DataGridViewImageCell dgv_imageCell = new DataGridViewImageCell();
                            dgv_imageCell.ImageLayout = DataGridViewImageCellLayout.Zoom;
                            // Thumbnail path is dir + "/s" + picfilename, e.g. dir "d:/news" and
                            // "123.jpg" give "d:/news/s123.jpg". The picture is copied, so the file is
                            // not held open; a missing or unreadable file leaves the cell empty.
                            Image img = null;
                            try
                            {
                                using (Image file = Image.FromFile(article.dir + "/s" + article.picfilename))
                                    img = new Bitmap(file);
                            }
                            catch (Exception)
                            {
                            }
                            dgv_imageCell.Value = img;
                            dgvr.Cells.Add(dgv_imageCell);
                        }
                    // The remaining eight text cells follow in a fixed order: title, column name,
                    // type label, sign time, date time, docid, sign code and output number; null
                    // strings become empty so no cell holds null.
                    dgv_textBoxCell = new DataGridViewTextBoxCell();
                    dgv_textBoxCell.Value = article.title??"";
                    dgvr.Cells.Add(dgv_textBoxCell);
                    dgv_textBoxCell = new DataGridViewTextBoxCell();
                    dgv_textBoxCell.Value = article.columnname??"";
                    dgvr.Cells.Add(dgv_textBoxCell);
                    dgv_textBoxCell = new DataGridViewTextBoxCell();
                    dgv_textBoxCell.Value = article.typeid==0?"文字":"圖片";
                    dgvr.Cells.Add(dgv_textBoxCell);
                    dgv_textBoxCell = new DataGridViewTextBoxCell();
                    dgv_textBoxCell.Value = article.signtime??"";
                    dgvr.Cells.Add(dgv_textBoxCell);
                    dgv_textBoxCell = new DataGridViewTextBoxCell();
                    dgv_textBoxCell.Value = article.datetime??"";
                    dgvr.Cells.Add(dgv_textBoxCell);
                    dgv_textBoxCell = new DataGridViewTextBoxCell();
                    // Stored as a string, so any sort on this column compares text, e.g. "10"
                    // orders before "9" when ascending.
                    dgv_textBoxCell.Value = ""+article.docid;
                    dgvr.Cells.Add(dgv_textBoxCell);
                    dgv_textBoxCell = new DataGridViewTextBoxCell();
                    dgv_textBoxCell.Value = article.signcode ?? "";
                    dgvr.Cells.Add(dgv_textBoxCell);
                    dgv_textBoxCell = new DataGridViewTextBoxCell();
                    dgv_textBoxCell.Value = article.outputnum ?? "";
                    dgvr.Cells.Add(dgv_textBoxCell);
                    dgv_list.Rows.Add(dgvr);
                }
            }
        }

        /// <summary>
        /// Works on the grid passed in, which hides the field of the same name, and returns true in
        /// every case.
        /// </summary>
        public bool sort(DataGridView dgv_list)
        {
            if (dgv_list.InvokeRequired)
            {
                DelegateSort _delegateSort = new DelegateSort(this.innerSort);
                dgv_list.Invoke(_delegateSort, new object[] { dgv_list });
            }
            else
            {
                this.innerSort(dgv_list);
            }
            return true;
        }

        private delegate void DelegateSort(DataGridView dgv_list);
        private void innerSort(DataGridView dgv_list) 
        {
            // Column index 3 is the one AddRows fills with the type label, so the rows end up
            // grouped by text versus picture.
            dgv_list.Sort(dgv_list.Columns[3], ListSortDirection.Descending);
            dgv_list.ClearSelection();
        }


    }
}
