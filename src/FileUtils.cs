/*
 * Writes either a shrunken JPEG copy of a picture file or a JPEG copy with a .jpg name next to the
 * source. Both methods load the source with Image.FromFile and dispose what they created on both
 * success and failure. On failure they fall back rather than throw: smallPic copies the original
 * file to the target, and convertJPEG returns the path it was given.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

namespace PelriRia
{
    class FileUtils
    {
        /// <summary>
        /// Fits the picture inside w by h while keeping its aspect ratio; pictures already smaller
        /// than the box keep their size. A w or h of 0 makes that scale infinite, so the result
        /// shrinks to 1x1.
        /// </summary>
        public void smallPic(string oldfile,string newfile, int h, int w)
        {
            System.Drawing.Image img = null;
            System.Drawing.Image generateimage = null;
            try
            {
                img = System.Drawing.Image.FromFile(oldfile);
                System.Drawing.Image.GetThumbnailImageAbort callback = new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);
                int old_h = img.Height;
                int old_w = img.Width;
                int new_h=0;
                int new_w=0;
                // Example: 300x100 into w=200, h=150 gives scales 0.67 and 1.5, so the result is
                // 200x66 after truncation. A side that truncates to 0 is kept at 1 pixel.
                double scale1 = old_h * 1.0 / h;
                double scale2 = old_w * 1.0 / w;
                double maxscale = scale1 > scale2 ? scale1 : scale2;
                if(maxscale<1)
                {
                    new_h = old_h;
                    new_w = old_w;
                }
                else
                {
                    new_h = Math.Max(1, (int)( old_h / maxscale));
                    new_w = Math.Max(1, (int)(old_w / maxscale));
                }
                generateimage = img.GetThumbnailImage(new_w,new_h, callback, IntPtr.Zero);
                generateimage.Save(newfile, System.Drawing.Imaging.ImageFormat.Jpeg);

                img.Dispose();
                generateimage.Dispose();
            }
            catch (Exception e)
            {
                if (img != null) img.Dispose();
                if (generateimage != null) generateimage.Dispose();
                // Any failure in loading, resizing or saving replaces newfile with an unchanged
                // copy of the original, overwriting any existing file.
                File.Copy(oldfile, newfile, true);
            }
        }

        /// <summary>
        /// GetThumbnailImage requires this callback; returning false never requests an abort.
        /// </summary>
        private bool ThumbnailCallback() { return false; }

        public string convertJPEG(string oldfile)
        {
            System.Drawing.Image img = null;
            try
            {
                string fileName=Path.GetFileNameWithoutExtension(oldfile)+".jpg";
                string directory=Path.GetDirectoryName(oldfile);
                string newfile = Path.Combine(directory,fileName);
                img = System.Drawing.Image.FromFile(oldfile);
                img.Save(newfile, System.Drawing.Imaging.ImageFormat.Jpeg);
                img.Dispose();
                // Returns only the new file name, not its full path, whereas failure returns
                // oldfile as it was passed in.
                return fileName;
            }
            catch (Exception e)
            {
                if (img != null) img.Dispose();
                return oldfile;
            }
        }

    }
}
