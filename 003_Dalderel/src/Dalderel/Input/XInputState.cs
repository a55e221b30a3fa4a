/*
 * Keeps one frame of gamepad and touch-panel history so callers can ask about edges (new presses,
 * new touches, releases) as well as the current state. Update, called once per frame, moves the
 * current gamepad and touch snapshots into the Last fields, reads fresh ones for player one, and
 * drains the gesture queue into Gestures. Every query then reads only those fields: tap queries
 * scan Gestures, touch queries scan CurrentTouchCollection, and release and new-touch queries
 * compare it with LastTouchCollection. Each area query comes in four forms, for a Rectangle or a
 * RotatedRectangle, with or without an offset added to every point before the test.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Dalderel.Input
{
  /// <summary>
  /// Helper for reading input from gamepad and touch input. This class 
  /// tracks both the current and previous state of the input devices, and implements 
  /// query methods for tapped, touched and released screen areas.
  /// </summary>
  public class XInputState
  {
    #region Fields

    // State
    public GamePadState CurrentGamePadState;
    public TouchCollection CurrentTouchCollection;
    /// <summary>
    /// Hold the previous Update's readings, which the release and new-touch queries compare
    /// against; on the first Update they receive the default values the Current fields start with.
    /// </summary>
    public GamePadState LastGamePadState;
    public TouchCollection LastTouchCollection;

    // Gestures
    public readonly List<GestureSample> Gestures = new List<GestureSample>();

    // Active
    private bool _active = true;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Internal, so instances can only be created inside this assembly; no device is read until
    /// Update runs, so queries before that see default-valued fields.
    /// </summary>
    internal XInputState()
    {
    }

    #endregion Constructors

    #region XInputState Members

    /// <summary>
    /// While false, Update returns at once, so every query keeps answering from the last readings
    /// taken, including the taps still held in Gestures.
    /// </summary>
    public bool Active
    {
      get { return _active; }
      set
      {
        _active = value;
      }
    }

    /// <summary>
    /// Reads the latest state of the gamepad and the touch panel.
    /// </summary>
    public void Update()
    {
      if(!Active)
        return;

      // Copying Current into Last before the new read is what creates the one-frame history;
      // calling Update twice in one frame would make the second call's Last equal the first call's
      // reading, so IsNewButtonPress would report false for a press the first call caught.
      LastGamePadState = CurrentGamePadState;
      // Only player one's pad is read; on the phone this is where the Back button is reported.
      CurrentGamePadState = GamePad.GetState(PlayerIndex.One);
      // On the desktop the Escape key is the phone's Back button.
      if(Keyboard.GetState().IsKeyDown(Keys.Escape)) CurrentGamePadState = new GamePadState(Vector2.Zero, Vector2.Zero, 0f, 0f, Buttons.Back);

      LastTouchCollection = CurrentTouchCollection;
      // On the desktop the phone host hands over the mouse as the finger and the dialogs' answers.
      Stubs.PhoneHost.Update();
      CurrentTouchCollection = TouchPanel.GetState();

      // Cleared first so tap queries see only gestures read in this frame; the loop empties the
      // TouchPanel queue, which only receives gesture types enabled in TouchPanel.EnabledGestures.
      Gestures.Clear();
      while(TouchPanel.IsGestureAvailable)
      {
        Gestures.Add(TouchPanel.ReadGesture());
      }
    }

    /// <summary>
    /// Checks for a "pressed button" on the GamePad.
    /// </summary>
    public bool IsButtonPressed(Buttons button)
    {
      return CurrentGamePadState.IsButtonDown(button);
    }

    public bool IsNewButtonPress(Buttons button)
    {
      // True only in the first frame the button is down after being up; while it stays held, both
      // snapshots show it down and the result is false.
      return (CurrentGamePadState.IsButtonDown(button) && LastGamePadState.IsButtonUp(button));
    }

    /// <summary>
    /// Checks for a "tapped" on the rectangle
    /// </summary>
    public bool IsAreaTapped(Rectangle area)
    {
      // Only Tap samples count, and positions are truncated to int first: a tap at (99.7, 10.2) is
      // tested as (99, 10), which lies inside an area with X 0 and Width 100 because
      // Rectangle.Contains includes X and excludes X + Width. Every tap read this frame is
      // checked, and the first match ends the loop.
      foreach(GestureSample gestureSample in Gestures)
      {
        if(gestureSample.GestureType == GestureType.Tap && area.Contains((int)gestureSample.Position.X, (int)gestureSample.Position.Y))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Checks for a "tapped" on the rectangle
    /// </summary>
    public bool IsAreaTapped(RotatedRectangle area)
    {
      foreach(GestureSample gestureSample in Gestures)
      {
        // RotatedRectangle.Contains receives the float position unchanged, so no truncation
        // happens in this overload.
        if(gestureSample.GestureType == GestureType.Tap && area.Contains(gestureSample.Position))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Checks for a "tapped" on the rectangle
    /// </summary>
    public bool IsAreaTapped(Rectangle area, Vector2 offset)
    {
      foreach(GestureSample gestureSample in Gestures)
      {
        // The offset moves the tap point, not the area, which is the same as testing the area
        // shifted by minus the offset: with an area spanning X 0 to 99, a tap at X 150 with offset
        // X -100 is tested at 50 and counts. Truncation happens after the addition.
        if(gestureSample.GestureType == GestureType.Tap && area.Contains((int)(gestureSample.Position.X + offset.X), (int)(gestureSample.Position.Y + offset.Y)))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Checks for a "tapped" on the rectangle
    /// </summary>
    public bool IsAreaTapped(RotatedRectangle area, Vector2 offset)
    {
      foreach(GestureSample gestureSample in Gestures)
      {
        if(gestureSample.GestureType == GestureType.Tap && area.Contains(gestureSample.Position + offset))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Returns the first Tapped Gesture that is in the Rectangle or null if there are no gestures
    /// </summary>
    public GestureSample? GetFirstTappedGestureInArea(Rectangle area)
    {
      // Returns null when no Tap sample lies in the area, even if other gestures were read; the
      // nullable wraps the GestureSample struct.
      foreach(GestureSample gestureSample in Gestures)
      {
        if(gestureSample.GestureType == GestureType.Tap && area.Contains((int)gestureSample.Position.X, (int)gestureSample.Position.Y))
        {
          return gestureSample;
        }
      }

      return null;
    }

    /// <summary>
    /// Returns the first Tapped Gesture that is in the Rectangle or null if there are no gestures
    /// </summary>
    public GestureSample? GetFirstTappedGestureInArea(RotatedRectangle area)
    {
      foreach(GestureSample gestureSample in Gestures)
      {
        if(gestureSample.GestureType == GestureType.Tap && area.Contains(gestureSample.Position))
        {
          return gestureSample;
        }
      }

      return null;
    }

    /// <summary>
    /// Returns the first Tapped Gesture that is in the Rectangle or null if there are no gestures
    /// </summary>
    public GestureSample? GetFirstTappedGestureInArea(Rectangle area, Vector2 offset)
    {
      // The returned sample keeps its raw screen Position; the offset is used only for the
      // containment test.
      foreach(GestureSample gestureSample in Gestures)
      {
        if(gestureSample.GestureType == GestureType.Tap && area.Contains((int)(gestureSample.Position.X + offset.X), (int)(gestureSample.Position.Y + offset.Y)))
        {
          return gestureSample;
        }
      }

      return null;
    }

    /// <summary>
    /// Returns the first Tapped Gesture that is in the Rectangle or null if there are no gestures
    /// </summary>
    public GestureSample? GetFirstTappedGestureInArea(RotatedRectangle area, Vector2 offset)
    {
      foreach(GestureSample gestureSample in Gestures)
      {
        if(gestureSample.GestureType == GestureType.Tap && area.Contains(gestureSample.Position + offset))
        {
          return gestureSample;
        }
      }

      return null;
    }

    /// <summary>
    /// Returns all Tapped Gestures that are in the Rectangle as a List of GestureSamples. The list is empty if there are no gestures
    /// </summary>
    public List<GestureSample> GetTappedGesturesInArea(Rectangle area)
    {
      // A new list is built on every call, so the caller owns it and can change it without
      // touching Gestures; matches keep the order in which TouchPanel delivered them.
      List<GestureSample> gestures = new List<GestureSample>();
      foreach(GestureSample gestureSample in Gestures)
      {
        if(gestureSample.GestureType == GestureType.Tap && area.Contains((int)gestureSample.Position.X, (int)gestureSample.Position.Y))
        {
          gestures.Add(gestureSample);
        }
      }

      return gestures;
    }

    /// <summary>
    /// Returns all Tapped Gestures that are in the Rectangle as a List of GestureSamples. The list is empty if there are no gestures
    /// </summary>
    public List<GestureSample> GetTappedGesturesInArea(RotatedRectangle area)
    {
      List<GestureSample> gestures = new List<GestureSample>();
      foreach(GestureSample gestureSample in Gestures)
      {
        if(gestureSample.GestureType == GestureType.Tap && area.Contains(gestureSample.Position))
        {
          gestures.Add(gestureSample);
        }
      }

      return gestures;
    }

    /// <summary>
    /// Returns all Tapped Gestures that are in the Rectangle as a List of GestureSamples. The list is empty if there are no gestures
    /// </summary>
    public List<GestureSample> GetTappedGesturesInArea(Rectangle area, Vector2 offset)
    {
      List<GestureSample> gestures = new List<GestureSample>();
      foreach(GestureSample gestureSample in Gestures)
      {
        if(gestureSample.GestureType == GestureType.Tap && area.Contains((int)(gestureSample.Position.X + offset.X), (int)(gestureSample.Position.Y + offset.Y)))
        {
          gestures.Add(gestureSample);
        }
      }

      return gestures;
    }

    /// <summary>
    /// Returns all Tapped Gestures that are in the Rectangle as a List of GestureSamples. The list is empty if there are no gestures
    /// </summary>
    public List<GestureSample> GetTappedGesturesInArea(RotatedRectangle area, Vector2 offset)
    {
      // The list is empty, never null, when nothing matches.
      List<GestureSample> gestures = new List<GestureSample>();
      foreach(GestureSample gestureSample in Gestures)
      {
        if(gestureSample.GestureType == GestureType.Tap && area.Contains(gestureSample.Position +offset))
        {
          gestures.Add(gestureSample);
        }
      }

      return gestures;
    }

    /// <summary>
    /// Checks for a "touched" on the rectangle
    /// </summary>
    public bool IsAreaTouched(Rectangle area)
    {
      // Scans this frame's raw touch points rather than gestures, so a finger held down keeps the
      // result true every frame; every TouchLocation is tested whatever its State.
      foreach(TouchLocation touchLocation in CurrentTouchCollection)
      {
        if(area.Contains((int)touchLocation.Position.X, (int)touchLocation.Position.Y))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Checks for a "touched" on the rectangle
    /// </summary>
    public bool IsAreaTouched(RotatedRectangle area)
    {
      foreach(TouchLocation touchLocation in CurrentTouchCollection)
      {
        if(area.Contains(touchLocation.Position))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Checks for a "released" on the rectangle
    /// </summary>
    public bool IsAreaReleased(Rectangle area)
    {
      // Any current touch inside the area means it is still held, so the check fails before the
      // previous frame is examined.
      if(IsAreaTouched(area))
        return false;

      // Otherwise a previous touch inside the area means contact there has just ended, e.g. a
      // finger at (50, 50) last frame in a 100 by 100 area and no touch now gives true, and the
      // next frame gives false because Last is then empty too. A finger sliding out of the area
      // also counts, since it was inside before and is outside now.
      foreach(TouchLocation lastTouchLocation in LastTouchCollection)
      {
        if(area.Contains((int)lastTouchLocation.Position.X, (int)lastTouchLocation.Position.Y))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Checks for a "released" on the rectangle
    /// </summary>
    public bool IsAreaReleased(RotatedRectangle area)
    {
      if(IsAreaTouched(area))
        return false;

      foreach(TouchLocation lastTouchLocation in LastTouchCollection)
      {
        if(area.Contains(lastTouchLocation.Position))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Checks for a "touched" on the rectangle
    /// </summary>
    public bool IsAreaTouched(Rectangle area, Vector2 offset)
    {
      foreach(TouchLocation touchLocation in CurrentTouchCollection)
      {
        if(area.Contains((int)(touchLocation.Position.X + offset.X), (int)(touchLocation.Position.Y + offset.Y)))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Checks for a "touched" on the rectangle
    /// </summary>
    public bool IsAreaTouched(RotatedRectangle area, Vector2 offset)
    {
      foreach(TouchLocation touchLocation in CurrentTouchCollection)
      {
        if(area.Contains(touchLocation.Position + offset))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Checks for a "released" on the rectangle
    /// </summary>
    public bool IsAreaReleased(Rectangle area, Vector2 offset)
    {
      // The offset passed now is applied to both the current and the previous points.
      if(IsAreaTouched(area, offset))
        return false;

      foreach(TouchLocation lastTouchLocation in LastTouchCollection)
      {
        if(area.Contains((int)(lastTouchLocation.Position.X + offset.X), (int)(lastTouchLocation.Position.Y + offset.Y)))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Checks for a "released" on the rectangle
    /// </summary>
    public bool IsAreaReleased(RotatedRectangle area, Vector2 offset)
    {
      if(IsAreaTouched(area, offset))
        return false;

      foreach(TouchLocation lastTouchLocation in LastTouchCollection)
      {
        if(area.Contains(lastTouchLocation.Position + offset))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Checks if a new "touched" has been made on the Rectangle
    /// </summary>
    public bool IsAreaNewTouched(Rectangle area)
    {
      // Any previous touch inside the area rules out a new touch, even from a different finger;
      // only then does the current frame decide. A finger sliding in from outside therefore counts
      // as new: at X 120 last frame and X 80 now, for an area spanning X 0 to 99, the result is
      // true.
      foreach(TouchLocation lastTouchLocation in LastTouchCollection)
      {
        if(area.Contains((int)lastTouchLocation.Position.X, (int)lastTouchLocation.Position.Y))
        {
          return false;
        }
      }

      return IsAreaTouched(area);
    }

    /// <summary>
    /// Checks if a new "touched" has been made on the Rectangle
    /// </summary>
    public bool IsAreaNewTouched(RotatedRectangle area)
    {
      foreach(TouchLocation lastTouchLocation in LastTouchCollection)
      {
        if(area.Contains(lastTouchLocation.Position))
        {
          return false;
        }
      }

      return IsAreaTouched(area);
    }

    /// <summary>
    /// Checks if a new "touched" has been made on the Rectangle
    /// </summary>
    public bool IsAreaNewTouched(Rectangle area, Vector2 offset)
    {
      // Same rule, with the offset added to previous and current points alike.
      foreach(TouchLocation lastTouchLocation in LastTouchCollection)
      {
        if(area.Contains((int)(lastTouchLocation.Position.X + offset.X), (int)(lastTouchLocation.Position.Y + offset.Y)))
        {
          return false;
        }
      }
      return IsAreaTouched(area, offset);
    }

    /// <summary>
    /// Checks if a new "touched" has been made on the Rectangle
    /// </summary>
    public bool IsAreaNewTouched(RotatedRectangle area, Vector2 offset)
    {
      foreach(TouchLocation lastTouchLocation in LastTouchCollection)
      {
        if(area.Contains(lastTouchLocation.Position + offset))
        {
          return false;
        }
      }
      return IsAreaTouched(area, offset);
    }

    /// <summary>
    /// Checks for a "touched" on the rectangle
    /// </summary>
    public TouchLocation? GetFirstTouchLocationInArea(Rectangle area)
    {
      // Returns the first current touch inside the area in collection order, or null when there is
      // none; the TouchLocation keeps its Id, so a caller can follow that finger in later frames.
      foreach(TouchLocation touchLocation in CurrentTouchCollection)
      {
        if(area.Contains((int)touchLocation.Position.X, (int)touchLocation.Position.Y))
        {
          return touchLocation;
        }
      }

      return null;
    }

    /// <summary>
    /// Checks for a "touched" on the rectangle
    /// </summary>
    public TouchLocation? GetFirstTouchLocationInArea(RotatedRectangle area)
    {
      foreach(TouchLocation touchLocation in CurrentTouchCollection)
      {
        if(area.Contains(touchLocation.Position))
        {
          return touchLocation;
        }
      }

      return null;
    }

    /// <summary>
    /// Checks for a "touched" on the rectangle
    /// </summary>
    public TouchLocation? GetFirstTouchLocationInArea(Rectangle area, Vector2 offset)
    {
      // The offset is used only for the test; the returned location keeps its raw Position.
      foreach(TouchLocation touchLocation in CurrentTouchCollection)
      {
        if(area.Contains((int)(touchLocation.Position.X + offset.X), (int)(touchLocation.Position.Y + offset.Y)))
        {
          return touchLocation;
        }
      }

      return null;
    }

    /// <summary>
    /// Checks for a "touched" on the rectangle
    /// </summary>
    public TouchLocation? GetFirstTouchLocationInArea(RotatedRectangle area, Vector2 offset)
    {
      foreach(TouchLocation touchLocation in CurrentTouchCollection)
      {
        if(area.Contains(touchLocation.Position + offset))
        {
          return touchLocation;
        }
      }

      return null;
    }

    /// <summary>
    /// Returns all Touched touch locations that are in the Rectangle as a List of TouchLocations. 
    /// </summary>
    public List<TouchLocation> GetTouchLocationsInArea(Rectangle area)
    {
      // Built fresh on every call and owned by the caller; empty, not null, when no touch is
      // inside.
      List<TouchLocation> gestures = new List<TouchLocation>();
      foreach(TouchLocation touchLocation in CurrentTouchCollection)
      {
        if(area.Contains((int)touchLocation.Position.X, (int)touchLocation.Position.Y))
        {
          gestures.Add(touchLocation);
        }
      }

      return gestures;
    }

    /// <summary>
    /// Returns all Touched touch locations that are in the Rectangle as a List of TouchLocations.
    /// </summary>
    public List<TouchLocation> GetTouchLocationsInArea(RotatedRectangle area)
    {
      List<TouchLocation> gestures = new List<TouchLocation>();
      foreach(TouchLocation touchLocation in CurrentTouchCollection)
      {
        if(area.Contains(touchLocation.Position))
        {
          gestures.Add(touchLocation);
        }
      }

      return gestures;
    }

    /// <summary>
    /// Returns all Touched touch locations that are in the Rectangle as a List of TouchLocations.
    /// </summary>
    public List<TouchLocation> GetTouchLocationsInArea(Rectangle area, Vector2 offset)
    {
      List<TouchLocation> gestures = new List<TouchLocation>();
      foreach(TouchLocation touchLocation in CurrentTouchCollection)
      {
        if(area.Contains((int)(touchLocation.Position.X + offset.X), (int)(touchLocation.Position.Y + offset.Y)))
        {
          gestures.Add(touchLocation);
        }
      }

      return gestures;
    }

    /// <summary>
    /// Returns all Touched touch locations that are in the Rectangle as a List of TouchLocations.
    /// </summary>
    public List<TouchLocation> GetTouchLocationsInArea(RotatedRectangle area, Vector2 offset)
    {
      // Unlike the Rectangle forms, the offset point is not truncated before the rotated test.
      List<TouchLocation> gestures = new List<TouchLocation>();
      foreach(TouchLocation touchLocation in CurrentTouchCollection)
      {
        if(area.Contains(touchLocation.Position + offset))
        {
          gestures.Add(touchLocation);
        }
      }

      return gestures;
    }
    #endregion XInputState Members
  }
}
