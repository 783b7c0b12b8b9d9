/*
 * Renders a fixed-size thumbnail of a scanned response inside a PictureBox. The constructor stores
 * the document and draws at once. GenerateImage scales the scan, splits it, overlays a frame and a
 * state badge, then swaps in the new image. UpdateThumbnail verifies before redrawing.
 */
namespace OmrScanner.ResponseEditor
{
    using System.Drawing;
	using System.Drawing.Imaging;
	using System.Windows.Forms;

	public class Page : PictureBox
	{
		public Page(DormeVik.OMR.Analysis.OmrAnalysisDocument response)
		{
			Document = response;
			GenerateImage();
			// The control is 4 pixels wider and taller than the 146x184 thumbnail, so CenterImage
			// leaves a 2-pixel margin on every side.
			this.Size = new Size(150, 188);
			SizeMode = PictureBoxSizeMode.CenterImage;
		}

		public void GenerateImage()
		{
			Bitmap image = new Bitmap(146, 184);
			Graphics graphics = Graphics.FromImage(image);

			Bitmap pageFrame = OmrScanner.Properties.Resources.pageframe;
			Bitmap pictureTemplate = new Bitmap(Document.InputBitmap, new Size(126, 165));

            // Split the original image into two separate sections.  One for the QR Code and the second for the template image.
            Bitmap scanLeft = pictureTemplate.Clone(new Rectangle(0, 0, 103, 165), System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            // The right strip starts 23 pixels down, skipping the top of that column. Both pieces
            // are drawn shifted by 7 pixels (103 to 110, 23 to 30), so the left part ends exactly
            // where the right strip begins.
            Bitmap scanRight = pictureTemplate.Clone(new Rectangle(103, 23, 23, 142), System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            
            // Using the split images, Draw to the UI picture box. 
            graphics.DrawImage(scanLeft, new Rectangle(7, 7, 103, 165));
            graphics.DrawImage(scanRight, new Rectangle(110, 30, 23, 142));
			// The frame is drawn after the scan pieces so it sits on top of them.
			graphics.DrawImage(pageFrame, new Rectangle(0, 0, 146, 184));

            Bitmap stateBitmap = null;
			switch (Document.State)
            {
				case DormeVik.OMR.Analysis.OmrDocumentState.Processed:
					stateBitmap = OmrScanner.Properties.Resources.check;
					break;
				case DormeVik.OMR.Analysis.OmrDocumentState.Unreadable:
				case DormeVik.OMR.Analysis.OmrDocumentState.Blank:
				case DormeVik.OMR.Analysis.OmrDocumentState.NotFound:
                case DormeVik.OMR.Analysis.OmrDocumentState.Deleted:
                    stateBitmap = OmrScanner.Properties.Resources.error;
                    break;
				case DormeVik.OMR.Analysis.OmrDocumentState.PossibleErrorsFound:
					stateBitmap = OmrScanner.Properties.Resources.warning;
					break;
			}

			graphics.DrawImage(stateBitmap, new Rectangle(114, 152, 24, 24));
			graphics.Dispose();
			pictureTemplate.Dispose();
			scanLeft.Dispose();
			scanRight.Dispose();
			pageFrame.Dispose();

			// The thumbnail it replaces is released once the new one is shown.
			Image previous = Image;
			Image = image;
			if (previous != null)
				previous.Dispose();
		}

		public DormeVik.OMR.Analysis.OmrAnalysisDocument Document { get; set; }

		internal void UpdateThumbnail()
		{
			DormeVik.OMR.Analysis.OmrVerifier verifier = new DormeVik.OMR.Analysis.OmrVerifier();

			// Verify runs before GenerateImage, so any state change it makes shows in the new
			// badge.
			verifier.Verify(Document);
			GenerateImage();
		}
	}
}
