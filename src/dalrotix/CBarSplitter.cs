/*
 * A splitter that paints a bitmap handle near its centre and collapses or restores the split when
 * double-clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
   
namespace dalrotix
{
	public class CBarSplitter : System.Windows.Forms.Splitter
	{
	    private int _splitterPos;
		private System.Drawing.Bitmap splBmp = new Bitmap(typeof(CBarSplitter), "splitterhandle.bmp");

	    public CBarSplitter()
	    {
            this.MinSize = 0;
	    }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
		
			Graphics g = e.Graphics;
			// The handle sits 7 pixels above centre: a height of 200 with a 20-pixel bitmap gives
			// 100 - 10 - 7 = 83.
			int nY = (base.Height / 2) - (splBmp.Height / 2) - 7;
			int nX = (base.Width / 2) - (splBmp.Width / 2);
		
			g.DrawImage(splBmp, nX, nY, splBmp.Width, splBmp.Height);
		}

	    protected override void OnDoubleClick(EventArgs e)
	    {
	        base.OnDoubleClick(e);

	        // The last non-zero position is saved before collapsing to 0, and the next
	        // double-click restores it.
	        if(this.SplitPosition != 0)
	        {
	            _splitterPos = this.SplitPosition;
                this.SplitPosition = 0;
            }
            else
            {
                this.SplitPosition = _splitterPos;
            }
	    }
	}
}
