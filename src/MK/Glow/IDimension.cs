/*
 * Internal contract exposing width, height and a render dimension value.
 */
namespace MK.Glow {
	internal interface IDimension {
		int width { get; }
		int height { get; }
		RenderDimension renderDimension { get; }
	}
}
