using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using ALTENOR.Data;
using WW.Cad.Base;
using WW.Cad.Drawing;
using WW.Cad.Drawing.GDI;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Math;

namespace ALTENOR.Dxf
{
	/// <summary>
	/// Wraps a DxfModel for GDI drawing: builds drawables once, caches them with the bounds, and
	/// redraws them into any graphics context with a caller-supplied 2D transform.
	/// </summary>
	public class DxfGdiDrawing
	{
		private DxfModel model;
		private DxfLayout layout = null;
		private GDIGraphics3D gdiGraphics3D;
		/// <summary>
		/// Passed in by the caller and filled in place by RecalculateBounds, so a caller holding
		/// the same Bounds3D sees the updates.
		/// </summary>
		private Bounds3D bounds;

		public DxfGdiDrawing(Color backgroundColor) :
			this(backgroundColor, new Bounds3D())
		{
		}

		public DxfGdiDrawing(DxfModel model, Color backgroundColor)
			: this(model, backgroundColor, new Bounds3D())
		{
		}

		public DxfGdiDrawing(Color backgroundColor, Bounds3D bounds) :
			this(null, backgroundColor, bounds)
		{
		}

		public DxfGdiDrawing(DxfModel model, Color backgroundColor, Bounds3D bounds)
		{
			Model = model;
			GraphicsConfig graphicsConfig = new GraphicsConfig(backgroundColor);
			// Lets entity colors that would match the background be shown in a contrasting color,
			// so they don't vanish on screen.
			graphicsConfig.CorrectColorForBackgroundColor = true;
			gdiGraphics3D = new GDIGraphics3D(graphicsConfig);
			this.bounds = bounds;
		}

		public GDIGraphics3D GDIGraphics3D 
		{
			get { return gdiGraphics3D; }
		}

		public DxfModel Model 
		{
			get { return model; }
			set
			{
				DxfModel oldModel = model;
				model = value;
				// Marks the drawing stale only when a different non-null model is set; setting
				// null or the same model again keeps the current drawables.
				if (model != null && oldModel != value)
				{
					OnModelModified();
				}
			}
		}

		/// <summary>
		/// Sets the layout to draw.
		/// This layout must be in the provided model.
		/// If set to null, the whole model will be drawn when ShowActiveLayout is false.
		/// </summary>
		public DxfLayout DxfLayout
		{
			get { return layout; }
			set { layout = value; }
		}

		private Matrix4D modelTransform = Matrix4D.Identity;

		/// <summary>
		/// Sets a transform that will be applied to model entities.
		/// </summary>
		public Matrix4D ModelTransform 
		{
			get {return modelTransform;}
			set {modelTransform = value;}
		}

		private bool showActiveLayout = true;

		/// <summary>
		/// Gets or sets a value indicating whether to show current layout.
		/// </summary>
		/// <value>
		/// True to show the active layout; False to show the layout set in DxfLayout, or the whole model if none is set.
		/// </value>
		public bool ShowActiveLayout 
		{
			get{ return showActiveLayout;}
			set{ showActiveLayout = value;}
		}

		public Bounds3D Bounds
		{
			get
			{
                // Reading Bounds can trigger a full rebuild, because bounds are only valid after
                // the drawables exist.
                RecreateDrawingIfNeeded();
				return bounds;
			}
		}

		/// <summary>
		/// Returns the bounds without forcing a rebuild, so they may be empty or stale.
		/// </summary>
		public Bounds3D GetBoundsObject()
		{
			return bounds;
		}

		private bool drawingNeedsRecreation = true;

        public void RecreateDrawing()
        {
        	if (Model != null)
        	{
        		CreateDrawing(gdiGraphics3D);
        	}
        	// The flag is cleared even when there is no model, so a later model assignment is what
        	// sets it again.
        	drawingNeedsRecreation = false;
        }

		public void Paint(Graphics graphics, Matrix4D to2DTransform, Rectangle drawingRectangle)
		{
			RecreateDrawingIfNeeded();
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
			gdiGraphics3D.To2DTransform = to2DTransform;
			gdiGraphics3D.Draw(graphics, drawingRectangle);
		}

		public void RecalculateBounds()
		{
			bounds.Reset();
			gdiGraphics3D.BoundingBox(bounds, ModelTransform);
		}

		public void RecreateDrawingIfNeeded()
		{
			if (drawingNeedsRecreation)
			{
				RecreateDrawing();
				// Bounds come from the drawables, so they must be measured after RecreateDrawing
				// and never before.
				RecalculateBounds();
			}
		}

        protected virtual void OnModelModified()
        {
            drawingNeedsRecreation = true;
        }

		/// <summary>
		/// Chooses what to draw: the active layout, the explicit DxfLayout, or the whole model when
		/// neither applies.
		/// </summary>
		private void CreateDrawing(GDIGraphics3D graphics)
		{
			if(Model != null)
			{
                //The active layout may be the quote page, which we don't want to see generally.
                if (showActiveLayout)
                {
                    graphics.CreateDrawables(Model, Model.ActiveLayout, null);
                }
                else
                {
                    //But if someone explicitly sets the Layout, we want to see that.
                    if (this.layout != null)
                    {
                        graphics.CreateDrawables(Model, this.layout, null);
                    }
                    else
                    {
                        //Unless they didn't set a layout at all.  Then we show everything.
                        graphics.CreateDrawables(Model);
                    }
                }
			}	
		}

		public void PrintPage(PrintDocument printDocument, PrintPageEventArgs e, bool thickLines)
		{
			GDIGraphics3D printingGraphics3D;
			if(thickLines)
			{
				// A separate white-background graphics gets fixed 2-pixel pen widths and ignores
				// line weights, so thin lines stay visible on paper.
				printingGraphics3D = new GDIGraphics3D(new GraphicsConfig(Color.White));
				printingGraphics3D.NonTextPenWidth = 2;
				printingGraphics3D.Config.DisplayLineWeight = false;
				CreateDrawing(printingGraphics3D);
				// Bounds are reused if already measured; they're only computed from the print
				// drawables when still uninitialized.
				if(!bounds.Initialized)
				{
					bounds.Reset();
					printingGraphics3D.BoundingBox(bounds, ModelTransform);
				}
			}
			else
			{
				RecreateDrawingIfNeeded();
				printingGraphics3D = gdiGraphics3D;
			}

			RectangleF boundsRect = e.MarginBounds;
			// A real printer's origin is at the hard margin, so the rectangle is shifted back by
			// it; print preview has no hard margin.
			if (!printDocument.PrintController.IsPreview)
			{
				boundsRect.Offset(-printDocument.DefaultPageSettings.HardMarginX,
					-printDocument.DefaultPageSettings.HardMarginY);
			}
			// Maps model corners to the rectangle's bottom-left and top-right, flipping Y because
			// GDI's Y grows downward.
			Matrix4D to2DTransform = DxfUtil.GetScaleTransform(
				bounds.Corner1, bounds.Corner2, bounds.Center,
				new Point3D(boundsRect.Left, boundsRect.Bottom, 0),
				new Point3D(boundsRect.Right, boundsRect.Top, 0),
				new Point3D(0.5 * (boundsRect.Left + boundsRect.Right),
					0.5 * (boundsRect.Bottom + boundsRect.Top), 0));
			printingGraphics3D.Draw(e.Graphics, e.MarginBounds,
				to2DTransform, Color.White);
		}
	}
}
