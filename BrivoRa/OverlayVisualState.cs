/*
 * Visual states numbered from 1: HIDDEN is 1, FADED 2, SELECTED 3 and SHOWN 4.
 */
namespace BrivoRa
{
	public enum OverlayVisualState : uint
	{
		HIDDEN = 1,
		FADED = (HIDDEN + 1),
		SELECTED = (FADED + 1),
		SHOWN = (SELECTED + 1),
	}
}
