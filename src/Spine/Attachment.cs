/*
 * Spine texture loader contract and enums for texture wrap, blend mode, transform inheritance and
 * path constraint settings.
 */
using System;

namespace Spine {
	public interface TextureLoader {
		void Load (AtlasPage page, String path);
		void Unload (System.Object texture);
	}

	public enum TextureWrap {
		MirroredRepeat,
		ClampToEdge,
		Repeat
	}
	public enum BlendMode {
		Normal, Additive, Multiply, Screen
	}

	[Flags]
	public enum TransformMode {
		/// <summary>
		/// These values combine as flags: OnlyTranslation 7 is NoRotationOrReflection 1 plus
		/// NoScale 2 plus bit 4, and NoScaleOrReflection 6 is NoScale 2 plus bit 4.
		/// </summary>
		Normal = 0, OnlyTranslation = 7, NoRotationOrReflection = 1, NoScale = 2, NoScaleOrReflection = 6
	}

	public enum PositionMode {
		Fixed, Percent
	}

	public enum SpacingMode {
		Length, Fixed, Percent
	}

	public enum RotateMode {
		Tangent, Chain, ChainScale
	}
}
