/*
 * Declares the delegate signatures used to raise events for drive and volume setting changes,
 * track copying and transfer progress, slider movement and search criteria changes. The
 * copy-related delegates share CopyEventArgs, and the error delegate also receives the exception
 * and an extra text.
 */
using System;

namespace dalrotix
{
	public delegate void DriveSettingChangedEvent(object sender, DriveEventArgs dea);
	public delegate void VolumeSettingChangedEvent(object sender, VolumeEventArgs vea);
	public delegate void AllCopyCompleteEventHandler(object sender, CopyEventArgs cea);
	public delegate void CopyTrackErrorEventHandler(object sender, CopyEventArgs cea, Exception ex, string additional);
	public delegate void TransferTrackCompleteEventHandler(object sender, CopyEventArgs cea);
	public delegate void CopyTrackCompleteEventHandler(object sender, CopyEventArgs cea);
	public delegate void CopyTrackStartedEventHandler(object sender, CopyEventArgs cea);
	public delegate void SliderPositionMoved(object sender, SliderPositionMovedEventArgs spmea);
	public delegate void SearchCriteriaChanged(object sender, string criteria, bool trackOnly);
}
