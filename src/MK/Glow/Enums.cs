/*
 * Glow render modes and debug views, with explicit numeric values.
 */
namespace MK.Glow {
	public enum Workflow {
		Luminance = 0,
		Selective = 1
	}

	public enum DebugView {
		None = 0,
		RawBloom = 1,
		Bloom = 4
	}
}
