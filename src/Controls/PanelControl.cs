namespace OCD.Controls
{
    /// <summary>
    /// A control that only groups its children, such as one page of the level select.
    /// </summary>
    public class PanelControl : Control
    {
    }
}
