/// <summary>
/// Raised by a button plate for its group: the objects of that group switch to state.
/// </summary>
public delegate void TriggerEvent(int groupID, bool state);

/// <summary>
/// Raised when the level's design options change.
/// </summary>
public delegate void MyDelegate();
