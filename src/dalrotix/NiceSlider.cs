/*
 * A user control that draws a horizontal track with a draggable thumb button, a progress image to
 * the left of the thumb, and elapsed and remaining time text. Positions map to pixels through
 * _stepSize, which is control width divided by MaximumPosition and is recomputed when the maximum
 * is set or the control is resized. The CurrentPosition setter multiplies by it to place the
 * thumb, and dragging divides by it to get a position back. Set MaximumPosition before
 * CurrentPosition, or the step size is still 0 and the thumb stays centred at x 0.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using zalrador.Utilities;


namespace dalrotix
{
 public class NiceSlider : System.Windows.Forms.UserControl
 {
  private System.Windows.Forms.Button buttonSlider;
  /// <summary>
  /// Gates MouseMove so the thumb moves only between a press and a release on the button.
  /// </summary>
  private bool _mouseIsDown;
  /// <summary>
  /// X within the button at the moment of the press, so drags keep the grab point under the cursor.
  /// </summary>
  private int _startMoveMousePos;
  private int _maxPos;
  private int _currentPos;
  private Bitmap _progressGraphic;
  private SliderPositionMoved _sliderPositionMoved;

  public event SliderPositionMoved OnSliderPositionMovedEvent
  {
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
   add
   {
    _sliderPositionMoved += value;
   }
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
   remove
   {
    _sliderPositionMoved -= value;
   }
  }
  /// <summary>
  /// Pixels per position unit. For example, width 184 and maximum 92 give 2.0, so position 46 puts
  /// the thumb centre at x 92.
  /// </summary>
  private float _stepSize;

  public int MaximumPosition
  {
   get
   {
    return _maxPos;
   }
   set
   {
    _maxPos = value;
    if ((_maxPos - _minPos) > 0)
    {
     _stepSize = (float) this.Width/_maxPos;
    }
   }
  }

  public int CurrentPosition
  {
   get
   {
    return _currentPos;
   }
   set
   {
    _currentPos = value;
    // Position 0 centres the thumb on x 0, with half its width hanging past the left edge.
    if (value==0)
    {
     SetSliderLocation(0);
    }
    else
    {
     SetSliderLocation((int) (_stepSize*_currentPos));
    }
    this.Refresh();
   }
  }

  /// <summary> 
  /// Required designer variable.
  /// </summary>
  private System.ComponentModel.Container components = null;
  private int _minPos = 0;

  public NiceSlider()
  {
   // This call is required by the Windows.Forms Designer.
   InitializeComponent();
   _mouseIsDown = false;
   _progressGraphic = new Bitmap(typeof(NiceSlider), "barprogress.png");
  }

  /// <summary> 
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
   if (disposing)
   {
    if (components != null) 
    {
     components.Dispose();
    }
   }
   base.Dispose(disposing);
  }

  protected override void OnPaint(PaintEventArgs e)
  {
   base.OnPaint(e);
   Graphics g = e.Graphics;
   g.DrawRectangle(Pens.Black,0,0,this.Width-1,this.Height-1);

   // The progress image is drawn only while the thumb's left edge is past 2 and inside the
   // control.
   if ((buttonSlider.Left>2) && (buttonSlider.Left<this.Width))
   {
    g.DrawImage(_progressGraphic,1,1,buttonSlider.Left-1,this.Height-2);
   }

   int remainingTime = _maxPos - _currentPos;
   // Remaining positions are scaled by 1.66 before formatting. For example, maximum 100 and
   // position 40 give 60, which truncates to 99.
   remainingTime = (int)(remainingTime*1.66);

   StringFormat sf = new StringFormat();
   sf.LineAlignment = StringAlignment.Center;
   sf.Alignment = StringAlignment.Far;
   Font f = new Font(this.Font.FontFamily,7);
   string remainingText = Utilities.ConvertToTime(remainingTime);
   // The dash is prefixed only when the formatted text is non-empty.
   if (remainingText!="")
   {
    remainingText = "- "+ Utilities.ConvertToTime(remainingTime);
   }
   // Remaining time is right-aligned in the right half. Elapsed time is then drawn left-aligned in
   // the left half.
   g.DrawString(remainingText,f,Brushes.Black, new RectangleF(this.Width/2,0,this.Width/2-3,this.Height-1),sf);
   sf.Alignment = StringAlignment.Near;
   g.DrawString(Utilities.ConvertToTime((int)(_currentPos * 1.66)),f,Brushes.Black, new RectangleF(3,0,this.Width/2,this.Height-1),sf);
   // The font and the format are created on every paint, so they are disposed here.
   f.Dispose();
   sf.Dispose();
  }

  #region Component Designer generated code
  /// <summary> 
  /// Required method for Designer support - do not modify 
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
   System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NiceSlider));
   this.buttonSlider = new System.Windows.Forms.Button();
   this.SuspendLayout();
   // 
   // buttonSlider
   // 
   this.buttonSlider.BackColor = System.Drawing.SystemColors.ControlText;
   this.buttonSlider.Cursor = System.Windows.Forms.Cursors.Hand;
   this.buttonSlider.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
   this.buttonSlider.Location = new System.Drawing.Point(24, 0);
   this.buttonSlider.Name = "buttonSlider";
   this.buttonSlider.Size = new System.Drawing.Size(8, 16);
   this.buttonSlider.TabIndex = 0;
   this.buttonSlider.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonSlider_MouseUp);
   this.buttonSlider.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonSlider_MouseMove);
   this.buttonSlider.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonSlider_MouseDown);
   // 
   // NiceSlider
   // 
   this.BackColor = System.Drawing.SystemColors.ControlDark;
   this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
   this.Controls.Add(this.buttonSlider);
   this.Name = "NiceSlider";
   this.Size = new System.Drawing.Size(184, 16);
   this.Resize += new System.EventHandler(this.NiceSlider_Resize);
   this.ResumeLayout(false);

  }

  #endregion



  private void buttonSlider_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
  {
   _mouseIsDown = true;
   _startMoveMousePos = e.X;
  }

  private void buttonSlider_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
  {

   // Subscribers hear of a drag only on release, with the last _currentPos from MouseMove.
   if (_sliderPositionMoved!=null)
   {
    SliderPositionMovedEventArgs slideArgs;
    slideArgs = new SliderPositionMovedEventArgs();
    slideArgs.Position = _currentPos;
    slideArgs.manualMoved = true;
    _sliderPositionMoved(this,slideArgs);
    this.Refresh();
   }
   _mouseIsDown = false;
  }

  private void buttonSlider_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
  {
   if (_mouseIsDown)
   {
    // e.X is relative to the button, so adding its offset from the grab point moves the thumb with
    // the cursor.
    buttonSlider.Left += e.X - _startMoveMousePos;
    // Clamps the thumb centre to the range 0 through Width.
    if (GetSliderLocation()<0) SetSliderLocation(0);
    if (GetSliderLocation()>this.Width) SetSliderLocation(this.Width);
    // Converts the thumb centre back to a position. _stepSize stays 0 until MaximumPosition is set
    // above zero, and until then the position stays 0.
    _currentPos = _stepSize > 0 ? (int)(GetSliderLocation()/_stepSize) : 0;
    this.Refresh();
   }
  }

  private int GetSliderLocation()
  {
   return buttonSlider.Left + buttonSlider.Width/2;
  }

  private void SetSliderLocation(int pos)
  {
   buttonSlider.Left = pos - buttonSlider.Width/2;
  }

  private void NiceSlider_Resize(object sender, System.EventArgs e)
  {
   if ((_maxPos - _minPos) > 0)
   {
    _stepSize = (float) this.Width/_maxPos;
   }
   // Keeps the same logical position at the new width.
   SetSliderLocation((int) (_stepSize*_currentPos));
   this.Refresh();
  }

 }
}
