/*
 * Carries the slider position to move-event subscribers, and whether a drag caused the move.
 */
using System;

namespace dalrotix
{
 public class SliderPositionMovedEventArgs : EventArgs
 {
  public int Position;
  public bool manualMoved;
 }
}
