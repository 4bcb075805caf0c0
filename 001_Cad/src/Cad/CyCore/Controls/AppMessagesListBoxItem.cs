namespace Cad.CyCore.Controls
{
  #region Using directives.

  using System.Diagnostics.CodeAnalysis;

  #endregion

  /// <summary>
  /// This class is used as an item of the list in the UI, which needs to
  /// contain the state plus the key, which later on is presented to the user (a translated
  /// string).
  /// </summary>
  [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnValueTypes")]
  public class AppMessagesListBoxItem
  {
    #region Constructor.

    /// <summary>
    /// Creates an instance of the class.
    /// </summary>
    /// <param name="identifier">The key into the AppMessages dictionary.</param>
    /// <param name="state">The state of the message (appears/does not appear).</param>
    public AppMessagesListBoxItem(string identifier, bool state)
    {
      this.identifier = identifier;
      this.state = state;
    }

    #endregion

    #region Public properties.
    /// <summary>
    /// The key into the AppMessages dictionary.
    /// </summary>
    public string Identifier
    {
      get { return identifier; }
    }

    /// <summary>
    /// The state of the message (appears/does not appear).
    /// </summary>
    public bool State
    {
      get { return state; }
      // State is writable so the list can toggle it, while the identifier stays fixed.
      set { state = value; }
    }
    #endregion

    #region Internal implementation.
    /// <summary>
    /// Overridden to display the message's text.
    /// </summary>
    /// <returns>The text as identified by the Identifier.</returns>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public override string ToString()
    {
      string message;
      // The lookup runs on every call, so the list shows the message text current at drawing time.
      if (Application.AppMessages.TryGetValue(identifier, out message))
        return message;

      // With no registered message the raw identifier is shown, so an unknown key still gives a
      // visible entry.
      return identifier;
    }

    /// <summary>
    /// The identidier of the message in the Application.AppMessagesTable.
    /// </summary>
    private readonly string identifier;

    /// <summary>
    /// Whether to make the message appear or disappear.
    /// </summary>
    private bool state;
    #endregion
  }
}
