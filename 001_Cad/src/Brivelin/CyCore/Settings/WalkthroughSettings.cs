using System;
using System.Runtime.Serialization;

using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyUtil.Configuration;
using Brivelin.CyUtil.Serialization;
using Brivelin.CyMath;
using Brivelin.CyGUI.Base;
using Brivelin.CyGUI.Base.Util;

namespace Brivelin.CyCore.Settings
{
  /// <summary>
  /// This class encapsulates the walkthrough properties.
  /// </summary>
  [Serializable]
  [ClassVersionAttribute(11)]
  public class WalkthroughSettings : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="WalkthroughSettings"/> class.
    /// </summary>
    public WalkthroughSettings()
      : base(typeof(BView3D), 0)
    {
      // Instances created here carry data version 10; GetObjectData writes version 11.
      base.DataVersion = 10;

      // copy the default values from the defaults
      this.movementSpeed = DefaultMovementSpeed;
      this.rotationSpeed = DefaultRotationSpeed;
      this.shiftSpeedupFactor = DefaultShiftSpeedupFactor;
      this.rotationSensitivity = DefaultRotationSensitivity;
      this.elevationPerPixel = DefaultElevationPerPixel;
      this.initialEyeHeight = DefaultInitialEyeHeight;

      // Key codes are stored as plain ints so they can be serialized and kept in the configuration
      // without a key enum type.
      this.moveLeftKey = DefaultMoveLeftKey;
      this.moveRightKey = DefaultMoveRightKey;
      this.moveForwardKey = DefaultMoveForwardKey;
      this.moveBackKey = DefaultMoveBackKey;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WalkthroughSettings"/> class
    /// as a deep copy of another settings object.
    /// </summary>
    /// <param name="source">The source object for copying.</param>
    public WalkthroughSettings(WalkthroughSettings source)
      : base(source)
    {
      // The base constructor copies the base state; this call copies the walkthrough values and
      // keys.
      source.CopyAllValuesTo(this);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WalkthroughSettings"/> class
    /// with SerializationInfo and StreamingContext.
    /// </summary>
    /// <param name="info">The data to populate the object.</param>
    /// <param name="context">The source for this object.</param>
    protected WalkthroughSettings(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // note that nothing is to be read here that is in the base class...
      this.movementSpeed = Util.Deserialize(info, "movementSpeed", DefaultMovementSpeed);
      // Each value falls back to its default when it is missing from the serialized data.
      this.rotationSpeed = Util.Deserialize(info, "rotationSpeed", DefaultRotationSpeed);
      this.shiftSpeedupFactor = Util.Deserialize(info, "shiftSpeedupFactor",
        DefaultShiftSpeedupFactor);
      this.rotationSensitivity = Util.Deserialize(info, "rotationSensitivity",
        DefaultRotationSensitivity);
      this.elevationPerPixel = Util.Deserialize(info, "elevationPerPixel", DefaultElevationPerPixel);
      this.initialEyeHeight = Util.Deserialize(info, "initialEyeHeight", DefaultInitialEyeHeight);
      
      try
      {
        // The movement keys are read only for data version 11 or higher; data with any lower
        // version gets the default keys.
        if (base.DataVersion >= 11)
        {
          this.moveLeftKey = Util.Deserialize(info, "moveLeftKey", DefaultMoveLeftKey);
          this.moveRightKey = Util.Deserialize(info, "moveRightKey", DefaultMoveRightKey);
          this.moveForwardKey = Util.Deserialize(info, "moveForwardKey", DefaultMoveForwardKey);
          this.moveBackKey = Util.Deserialize(info, "moveBackKey", DefaultMoveBackKey);
        }
        else
        {
          // older data versions: use the default keys
          this.moveLeftKey = DefaultMoveLeftKey;
          this.moveRightKey = DefaultMoveRightKey;
          this.moveForwardKey = DefaultMoveForwardKey;
          this.moveBackKey = DefaultMoveBackKey;
        }
      }
      catch (Exception e)
      {
        // A failure while reading the keys is logged and not rethrown, so deserialization
        // completes with the values read so far.
        Logging.Log(this, e);
      }
    }

    #endregion
    #region Public properties

    /// <summary>
    /// Gets or sets the movement speed while navigating within the scene.
    /// </summary>
    /// <remarks>both in forward, back, and sidewards movement directions</remarks>
    /// <value>The movement speed.</value>
    public double MovementSpeed
    {
      get { return this.movementSpeed; }
      set { this.movementSpeed = value; }
    }

    /// <summary>
    /// Gets or sets the rotation speed of the object while navigating within the scene.
    /// </summary>
    /// <value>The rotation speed.</value>
    public double RotationSpeed
    {
      get { return this.rotationSpeed; }
      set { this.rotationSpeed = value; }
    }

    /// <summary>
    /// Gets or sets the factor by which the movement speed is sped up,
    /// while the shift key is pressed.
    /// </summary>
    /// <value>The factor for shift speedup.</value>
    public double ShiftSpeedupFactor
    {
      get { return this.shiftSpeedupFactor; }
      set { this.shiftSpeedupFactor = value; }
    }

    /// <summary>
    /// Gets or sets the rotation sensitivity; the default is 1.
    /// </summary>
    /// <value>The rotation sensitivity.</value>
    public double RotationSensitivity
    {
      get { return this.rotationSensitivity; }
      set { this.rotationSensitivity = value; }
    }

    /// <summary>
    /// Gets or sets how much the elevation changes with each pixel.
    /// </summary>
    /// <value>The elevation per pixel.</value>
    public double ElevationPerPixel
    {
      get { return this.elevationPerPixel; }
      set { this.elevationPerPixel = value; }
    }

    /// <summary>
    /// Gets or sets the initial eye height.
    /// </summary>
    /// <value>The initial eye height.</value>
    public double InitialEyeHeight
    {
      get { return this.initialEyeHeight; }
      set { this.initialEyeHeight = value; }
    }

    /// <summary>
    /// Gets or sets the key code for moving left (default = left cursor key).
    /// </summary>
    /// <value>The key code.</value>
    public int MoveLeftKey
    {
      get { return this.moveLeftKey; }
      set { this.moveLeftKey = value; }
    }

    /// <summary>
    /// Gets or sets the key code for moving right (default = right cursor key).
    /// </summary>
    /// <value>The key code.</value>
    public int MoveRightKey
    {
      get { return this.moveRightKey; }
      set { this.moveRightKey = value; }
    }

    /// <summary>
    /// Gets or sets the key code for moving forward (default = up cursor key).
    /// </summary>
    /// <value>The key code.</value>
    public int MoveForwardKey
    {
      get { return this.moveForwardKey; }
      set { this.moveForwardKey = value; }
    }

    /// <summary>
    /// Gets or sets the key code for moving back (default = down cursor key).
    /// </summary>
    /// <value>The key code.</value>
    public int MoveBackKey
    {
      get { return this.moveBackKey; }
      set { this.moveBackKey = value; }
    }
    #endregion

    #region CyDialogData members

    /// <summary>
    /// Copies all values from this instance to the <paramref name="destination"/>
    /// instance.
    /// </summary>
    /// <param name="destination">The destination object where all values get copied to.</param>
    /// <exception cref="BaseArgumentNullException">if destination is null</exception>
    public override void CopyValuesTo(CyDialogData destination)
    {
      if (destination == null)
      {
        throw new BaseArgumentNullException("destination");
      }

      // Copying onto itself would change nothing, so it returns early.
      if (destination == this)
      {
        return;
      }

      // check for type and do the copying...
      WalkthroughSettings d = destination as WalkthroughSettings;
      // A destination of another CyDialogData type is ignored silently instead of raising an
      // error.
      if (d == null)
      {
        return;
      }

      this.CopyAllValuesTo(d);
    }

    #endregion
    #region ICyDialogPageProvider members

    /// <summary>
    /// Called for building the property pages for editing these settings.
    /// </summary>
    /// <param name="args">The event arguments for adding dialog pages.</param>
    public bool AddDialogPages(CyDialogPageArgs args)
    {
      if (args == null)
      {
        return false;
      }

      WalkthroughSettingsPage page = new WalkthroughSettingsPage();
      // The page edits this instance directly through the data reference.
      page.SetDataReference(this);
      page.ListImage = ResourceHelper.LoadBitmap("imgWalkthroughSettingsPage");
      // This page has no tree image; only the list image is set.
      page.TreeImage = null;

      // A page given a parent node is nested under it; otherwise it goes to the container's top
      // level.
      if (args.ParentPageNode != null)
      {
        args.ParentPageNode.PageNodes.Add(page);
      }
      else
      {
        args.PageContainer.PageNodes.Add(page);
      }

      return true;
    }

    #endregion
    #region ICyDialogDefaultsProvider members

    /// <summary>
    /// Reads the default values from its corresponding standard configuration category.
    /// </summary>
    /// <param name="eventArgs">The event arguments.</param>
    public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
      CyConfigCategory cat = eventArgs.ConfigCategory;
      
      if (cat == null)
      {
        // Without a category the current values stay unchanged and false is returned.
        return false;
      }

      // Each value missing from the category takes its default, so a new or partial category still
      // yields a complete set.
      this.movementSpeed = cat.GetValue("movementSpeed", DefaultMovementSpeed);
      this.rotationSpeed = cat.GetValue("rotationSpeed", DefaultRotationSpeed);
      this.shiftSpeedupFactor = cat.GetValue("shiftSpeedupFactor", DefaultShiftSpeedupFactor);
      this.rotationSensitivity = cat.GetValue("rotationSensitivity", DefaultRotationSensitivity);
      this.elevationPerPixel = cat.GetValue("elevationPerPixel", DefaultElevationPerPixel);
      this.initialEyeHeight = cat.GetValue("initialEyeHeight", DefaultInitialEyeHeight);

      // The configuration names match the serialization names, which keeps both storage forms
      // aligned.
      this.moveLeftKey = cat.GetValue("moveLeftKey", DefaultMoveLeftKey);
      this.moveRightKey = cat.GetValue("moveRightKey", DefaultMoveRightKey);
      this.moveForwardKey = cat.GetValue("moveForwardKey", DefaultMoveForwardKey);
      this.moveBackKey = cat.GetValue("moveBackKey", DefaultMoveBackKey);

      return true;
    }

    /// <summary>
    /// Writes the default values to its corresponding standard
    /// configuration category.
    /// </summary>
    /// <param name="eventArgs">The event arguments.</param>
    public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
      CyConfigCategory cat = eventArgs.ConfigCategory;
      if (cat == null)
      {
        return false;
      }

      // Values overwrite their options one by one; unlike ToolSettings, other options in the
      // category are not cleared.
      cat.SetValue("movementSpeed", this.movementSpeed);
      cat.SetValue("rotationSpeed", this.rotationSpeed);
      cat.SetValue("shiftSpeedupFactor", this.shiftSpeedupFactor);
      cat.SetValue("rotationSensitivity", this.rotationSensitivity);
      cat.SetValue("elevationPerPixel", this.elevationPerPixel);
      cat.SetValue("initialEyeHeight", this.initialEyeHeight);

      cat.SetValue("moveLeftKey", this.moveLeftKey);
      cat.SetValue("moveRightKey", this.moveRightKey);
      cat.SetValue("moveForwardKey", this.moveForwardKey);
      cat.SetValue("moveBackKey", this.moveBackKey);

      // The return value reports whether persisting succeeded, not just whether a category was
      // present.
      return cat.Configuration.PersistChanges();
    }

    #endregion
    #region ICloneable members

    /// <summary>
    /// Returns a new object that is a deep copy of this instance.
    /// </summary>
    /// <returns>A deep copy of this instance.</returns>
    public override object Clone()
    {
      return new WalkthroughSettings(this);
    }

    #endregion
    #region ISerializable methods

    /// <summary>
    /// Populates a SerializationInfo with the data needed to serialize the target object.
    /// </summary>
    /// <param name="info">The SerializationInfo to populate with data.</param>
    /// <param name="context">The destination for this serialization.</param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // must not be adopted for later versions:
      base.DataVersion = 11;
      
      // from the base
      base.GetObjectData(info, context);

      // only that which is not handled in the base class:
      info.AddValue("movementSpeed", this.movementSpeed);
      // The names used here must match those read in the serialization constructor, or the values
      // fall back to their defaults when read.
      info.AddValue("rotationSpeed", this.rotationSpeed);
      info.AddValue("shiftSpeedupFactor", this.shiftSpeedupFactor);
      info.AddValue("rotationSensitivity", this.rotationSensitivity);
      info.AddValue("elevationPerPixel", this.elevationPerPixel);
      info.AddValue("initialEyeHeight", this.initialEyeHeight);

      // The keys are always written, whatever data version the base writes.
      info.AddValue("moveLeftKey", this.moveLeftKey);
      info.AddValue("moveRightKey", this.moveRightKey);
      info.AddValue("moveForwardKey", this.moveForwardKey);
      info.AddValue("moveBackKey", this.moveBackKey);
    }

    #endregion
    #region Private helper methods

    private void CopyAllValuesTo(WalkthroughSettings destination)
    {
      // Every field must appear here, because the copy constructor, Clone and CopyValuesTo all
      // rely on this method.
      destination.movementSpeed = this.movementSpeed;
      destination.rotationSpeed = this.rotationSpeed;
      destination.shiftSpeedupFactor = this.shiftSpeedupFactor;
      destination.rotationSensitivity = this.rotationSensitivity;
      destination.elevationPerPixel = this.elevationPerPixel;
      destination.initialEyeHeight = this.initialEyeHeight;

      destination.moveLeftKey = this.moveLeftKey;
      destination.moveRightKey = this.moveRightKey;
      destination.moveForwardKey = this.moveForwardKey;
      destination.moveBackKey = this.moveBackKey;
    }

    #endregion
    #region Private fields and constants

    private double movementSpeed;
    private double rotationSpeed;
    private double shiftSpeedupFactor;
    private double rotationSensitivity;
    private double elevationPerPixel;
    private double initialEyeHeight;

    private int moveLeftKey;
    private int moveRightKey;
    private int moveForwardKey;
    private int moveBackKey;

    /// <summary>
    /// This constant hides the inherited DataVersion within this class; the code above reaches the
    /// base value through base.DataVersion.
    /// </summary>
    private const int DataVersion = 10;

    /// <summary>
    /// Movement speed applies to forward, back and sideways movement.
    /// </summary>
    private const double DefaultMovementSpeed = 2.5;
    private const double DefaultRotationSpeed = 0.75;
    /// <summary>
    /// While Shift is held, movement runs at three times the normal speed, for example 2.5 × 3 =
    /// 7.5 with the defaults.
    /// </summary>
    private const double DefaultShiftSpeedupFactor = 3;
    private const double DefaultRotationSensitivity = 1.0;
    private const double DefaultElevationPerPixel = 0.1; // 0.1m per pixel by default
    /// <summary>
    /// With the default elevation per pixel, a 10-pixel drag changes the elevation by 1.0; the
    /// default eye height of 1.70 would take 17 pixels.
    /// </summary>
    private const double DefaultInitialEyeHeight = 1.70;

    private const int DefaultMoveLeftKey = 37; // (int)Key.Left
    private const int DefaultMoveRightKey = 39; // (int)Key.Right
    private const int DefaultMoveForwardKey = 38; // (int)Key.Up
    private const int DefaultMoveBackKey = 40; // (int)Key.Down
    
    #endregion

  }
}
