/// <summary>
/// Raised by a UI element; context carries what the element wants to pass on.
/// </summary>
public delegate void OnElementTriggered(object sender, object context);
