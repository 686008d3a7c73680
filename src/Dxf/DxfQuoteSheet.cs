using ALTENOR.Data.Business;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using ALTENOR.Data;
using ALTENOR.Dxf.Approval;
using WW.Cad.Base;
using WW.Cad.Drawing;
using WW.Cad.Drawing.GDI;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Math;
using WW.Collections.Generic;
using WW.Drawing.Printing;

namespace ALTENOR.Dxf
{
	/// <summary>
	/// The quote sheet.
	/// </summary>
	public class DxfQuoteSheet
	{
		/// <summary>
		/// Template model whose text is replaced in place by the constructor, so the same model is
		/// shared by every page and SaveToDxf.
		/// </summary>
		private DxfModel model;
		private List<DxfGdiDrawing> pages = new List<DxfGdiDrawing>();
		private Color backgroundColor = Color.White;

		public DxfQuoteSheet(DxfModel model,
                             Dictionary<string, string> replacementStrings,
		                     object[] infoProviders)
		{
			this.model = model;
			QuoteSheetCreator quoteSheetCreator = new QuoteSheetCreator(model, replacementStrings, infoProviders);
			// Placeholders must be replaced before pages are built, since each page draws the same
			// modified model.
			quoteSheetCreator.CreateDrawing();

			//Each paper space layout becomes a page.
			foreach (DxfLayout dxfLayout in model.Layouts)
			{
				if (dxfLayout.PaperSpace)
				{
					DxfGdiDrawing dxfGdiDrawing = new DxfGdiDrawing(model, backgroundColor);
					// Each page draws only its own layout, not the model's active one.
					dxfGdiDrawing.ShowActiveLayout = false;
					dxfGdiDrawing.DxfLayout = dxfLayout;
					pages.Add(dxfGdiDrawing);
				}
			}
		}

		public List<DxfGdiDrawing> Pages
		{
			get {return pages;}
		}

		public void SaveToPdf()
		{
			SaveToPdf("QuoteSheet.pdf");
		}

		public void SaveToPdf(string filename)
		{
			//We want letter paper.
			PaperSize paperSize = PaperSizes.GetPaperSize(PaperKind.Letter);

			try
			{
				//Open a file at the specified path.
				using (FileStream fileStream = File.Create(filename))
				{
					//The PdfExporter has some built in support for drawing pdfs.
					PdfExporter pdfExporter = new PdfExporter(fileStream);

					//Paper size units are hundredths of inches.
					foreach(DxfGdiDrawing page in pages)
					{
						// Letter paper is 850 by 1100 hundredths, so a page is 8.5 by 11 inches.
						double pageWidth = paperSize.Width / 100.0;
						double pageHeight = paperSize.Height / 100.0;

						//Push the drawing over by 1/2" to give some padding on the left and bottom.
						double margin = 0.5;

						Bounds3D bounds = page.Bounds;

						//Calculate the transform to fit our drawing in.
						Matrix4D modelTransform = DxfUtil.GetScaleTransform(
							bounds.Corner1, bounds.Corner2, 
                            new Point3D(bounds.Center.X,bounds.Corner2.Y,0),
							new Point3D(new Vector3D(margin, margin, 0) * 72),
							new Point3D(new Vector3D(pageWidth - 2.0 * margin, pageHeight - margin, 0) * 72),
                            new Point3D(new Vector3D((pageWidth / 2), pageHeight - margin, 0) * 72)
                            );

						//Draw the page using the transform we calculated.
						pdfExporter.DrawPage(page.Model,
						                     GraphicsConfig.WhiteBackground,
						                     modelTransform,
						                     page.DxfLayout,
						                     null,
						                     paperSize);
					}

					//Suggest to the pdf generator that we don't have anything left to draw.
					pdfExporter.EndDocument();
				}
			}
			catch(Exception exception)
			{
				// Any write failure comes back as an ApplicationException with the inner exception
				// kept; a partly written file may stay on disk.
				throw new ApplicationException("Error writing the pdf file. " + exception.Message, exception);
			}
		}

		public void SaveToDxf(string filename)
		{
			DxfWriter.Write(filename, model, false);
		}
	}
}
