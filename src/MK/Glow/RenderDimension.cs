namespace MK.Glow {
	/// <summary>
	/// Size of a render target.
	/// </summary>
	internal struct RenderDimension : IDimension {
		public RenderDimension(int width, int height) {
			this.width = width;
			this.height = height;
		}

		public int width { get; set; }
		public int height { get; set; }
		public RenderDimension renderDimension { get { return this; } }
	}
}
