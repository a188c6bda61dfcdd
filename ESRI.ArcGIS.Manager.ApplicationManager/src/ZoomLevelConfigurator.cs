/// <summary>
/// Hidden div panel for the zoom level element: a description and a note that no properties exist,
/// as ZoomToScaleConfigurator shows for its tool.
/// </summary>
public class ZoomLevelConfigurator : ZoomToScaleConfigurator
{
}
