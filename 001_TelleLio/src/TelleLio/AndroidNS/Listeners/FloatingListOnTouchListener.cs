/*
 * Touch listener that lets the user drag a view up and down inside a RelativeLayout by changing
 * the view's top margin. On Down it records the gap between the finger's screen position and the
 * view's margins. On Move it sets the top margin to the finger's Y minus that gap, so the view
 * keeps the same grip point. The screen height from the system display metrics limits how far down
 * the view can go. Every event invalidates the parent and is consumed.
 */
using System;
using Android.Views;
using Android.Widget;
using Android.Content.Res;
using Android.Util;

namespace TelleLio.AndroidNS.Listeners
{
	public class FloatingListOnTouchListener : Java.Lang.Object, View.IOnTouchListener
			{
				int mXDelta = 0;
				int mYDelta = 0;
				/// <summary>
				/// Stays 0 if reading the display metrics throws; 0 turns the bottom limit off.
				/// </summary>
				int mWindowHeight = 0;
				ViewGroup mParentContainer;

		public FloatingListOnTouchListener(ViewGroup pRoot)
				{
					mParentContainer = pRoot;

		try
		{
			DisplayMetrics m = Resources.System.DisplayMetrics;
			mWindowHeight = m.HeightPixels;
		}
		catch(Exception)
		{
		}
				}

				public bool OnTouch(View view, MotionEvent e)
				{
					// Raw coordinates are relative to the screen, so they do not shift as the
					// dragged view itself moves.
					int X = (int)e.RawX;
					int Y = (int)e.RawY;
					switch (e.Action & MotionEventActions.Mask)
					{
						case MotionEventActions.Down:
							// The cast requires the view to sit in a RelativeLayout.
							RelativeLayout.LayoutParams dp = (RelativeLayout.LayoutParams)view.LayoutParameters;
							mXDelta = X - dp.LeftMargin;
							// Example: a finger at Y 600 on a view with TopMargin 400 gives
							// mYDelta 200; moving the finger to 700 then sets the margin to 500.
							mYDelta = Y - dp.TopMargin;
							break;
						case MotionEventActions.PointerDown:
							break;
						case MotionEventActions.Move:
							RelativeLayout.LayoutParams lp = (RelativeLayout.LayoutParams)view.LayoutParameters;

		                    if (mWindowHeight > 0)
		                    {
		                        // The check uses the margin from before this move. On a 1920 px
		                        // screen, a margin of 1720 or more is reset to 1670, which lets
		                        // later moves drag again.
		                        if (lp.TopMargin < (mWindowHeight - 200))
		                        {
		                            lp.TopMargin = Y - mYDelta;
		                            view.LayoutParameters = lp;
		                        }
		                        else
		                        {
		                            lp.TopMargin = (mWindowHeight - 250);
		                            view.LayoutParameters = lp;
		                        }
		                    }
		                    else
		                    {
		                        lp.TopMargin = Y - mYDelta;
		                        view.LayoutParameters = lp;
		                    }


							break;
						case MotionEventActions.PointerUp:
							break;
						case MotionEventActions.Up:
							break;
						default:
							break;
					}
					mParentContainer.Invalidate();
					// Returning true consumes Down, so the view keeps receiving the following Move
					// events.
					return true;
				}
			}
}
