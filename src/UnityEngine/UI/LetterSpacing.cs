/*
 * A UI mesh effect that spreads the glyphs of the sibling Text apart horizontally by spacing,
 * measured in hundredths of the font size. ModifyMesh takes the vertex stream and ModifyVertices
 * shifts each glyph's six vertices. The stream is then written back as triangles. Changing spacing
 * marks the graphic's vertices dirty so the mesh is rebuilt.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/Letter Spacing", 14)]
	public class LetterSpacing : BaseMeshEffect
	{
		[SerializeField]
		private float m_spacing;

		protected LetterSpacing()
		{
		}

		public float spacing
		{
			get
			{
				return this.m_spacing;
			}
			set
			{
				// An unchanged value returns early so no mesh rebuild is requested.
				if (m_spacing == value)
				{
					return;
				}
				m_spacing = value;
				if (this.graphic != null)
				{
					this.graphic.SetVerticesDirty();
				}
			}
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!this.IsActive())
			{
				return;
			}
			List<UIVertex> list = new List<UIVertex>();
			vh.GetUIVertexStream(list);
			this.ModifyVertices(list);
			vh.Clear();
			vh.AddUIVertexTriangleStream(list);
		}

		public void ModifyVertices(List<UIVertex> verts)
		{
			if (!this.IsActive())
			{
				return;
			}
			Text textComponent = base.GetComponent<Text>();
			if (textComponent == null)
			{
				Debug.LogWarning("LetterSpacing: Missing Text component");
				return;
			}
			string[] lines = textComponent.text.Split(new char[]
			{
				'\n'
			});
			// For example, spacing 10 at font size 40 gives 4 units between neighbouring letters.
			float letterOffset = spacing * textComponent.fontSize / 100f;
			// 0 keeps the left edge fixed, while 0.5 and 1 pull each line back by half or all of
			// its added width, so centered and right-aligned text stay anchored.
			float alignmentFactor = 0f;
			int glyphIndex = 0;
			switch (textComponent.alignment)
			{
			case TextAnchor.UpperLeft:
			case TextAnchor.MiddleLeft:
			case TextAnchor.LowerLeft:
				alignmentFactor = 0f;
				break;
			case TextAnchor.UpperCenter:
			case TextAnchor.MiddleCenter:
			case TextAnchor.LowerCenter:
				alignmentFactor = 0.5f;
				break;
			case TextAnchor.UpperRight:
			case TextAnchor.MiddleRight:
			case TextAnchor.LowerRight:
				alignmentFactor = 1f;
				break;
			}
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				// A line gains (length − 1) × letterOffset of width; e.g. 5 letters at offset 4
				// centered gives a shift of 8.
				float lineOffset = (line.Length - 1) * letterOffset * alignmentFactor;
				for (int j = 0; j < line.Length; j++)
				{
					// Each glyph is two triangles, six vertices in the stream, so glyph g starts
					// at index 6g.
					int vertIndex0 = glyphIndex * 6;
					int vertIndex1 = glyphIndex * 6 + 1;
					int vertIndex2 = glyphIndex * 6 + 2;
					int vertIndex3 = glyphIndex * 6 + 3;
					int vertIndex4 = glyphIndex * 6 + 4;
					int vertIndex5 = glyphIndex * 6 + 5;
					// Stops once the stream runs out of vertices, leaving any remaining glyphs
					// unshifted.
					if (vertIndex5 > verts.Count - 1)
					{
						return;
					}
					// UIVertex is a struct, so each copy is moved and then written back into the
					// list.
					UIVertex vert0 = verts[vertIndex0];
					UIVertex vert1 = verts[vertIndex1];
					UIVertex vert2 = verts[vertIndex2];
					UIVertex vert3 = verts[vertIndex3];
					UIVertex vert4 = verts[vertIndex4];
					UIVertex vert5 = verts[vertIndex5];
					// Glyph j moves by j × letterOffset minus the line shift; centered 5 letters
					// at offset 4 move by -8, -4, 0, 4 and 8.
					Vector3 offset = Vector3.right * (letterOffset * j - lineOffset);
					vert0.position += offset;
					vert1.position += offset;
					vert2.position += offset;
					vert3.position += offset;
					vert4.position += offset;
					vert5.position += offset;
					verts[vertIndex0] = vert0;
					verts[vertIndex1] = vert1;
					verts[vertIndex2] = vert2;
					verts[vertIndex3] = vert3;
					verts[vertIndex4] = vert4;
					verts[vertIndex5] = vert5;
					glyphIndex++;
				}
				// Advances one slot past each line end, treating the newline as taking a glyph's
				// six vertices.
				glyphIndex++;
			}
		}
	}
}
