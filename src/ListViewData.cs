/*
 * Fills a ListView with article titles and 200x150 thumbnails, adding items through
 * ListViewPhotoDelegate so the calls work from any thread.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace PelriRia
{
   class ListViewData
   {

        public static void insertViews(ListView lv, List<Article> lists)
        {

            ListViewPhotoDelegate listViewDelegate = new ListViewPhotoDelegate(lv);

            // Each call gives the view a new ImageList, replacing its LargeImageList.
            ImageList photos = new ImageList();
            lv.LargeImageList = photos;
            photos.ImageSize = new Size(200, 150);
            for (int i = 0; i < lists.Count; i++)
            {

                if (lists[i].img.Length > 0 && lists[i].picfilename.Length > 0)
                {
                    // Each picture is copied into a new Bitmap and the loaded Image is disposed,
                    // so the list keeps its own copy and the file is released; the copy's index is
                    // Count-1.
                    using (Image image = Image.FromFile(lists[i].dir + "/" + lists[i].picfilename))
                        photos.Images.Add(new Bitmap(image));

                    listViewDelegate.AddListViewItem(lists[i].title, photos.Images.Count - 1);
                }
                else
                {
                    listViewDelegate.AddListViewItem(lists[i].title,-1);
                }
            }

        }

        public ListViewData()
        { }

   }
}
