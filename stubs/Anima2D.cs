// Stand-in for Anima2D: a SpriteMesh is an asset with a name, a SpriteMeshInstance is the slot that
// shows one. Nothing is drawn; setting a mesh is logged.
using UnityEngine;

namespace Anima2D
{
	public class SpriteMesh : Object
	{
	}

	public class SpriteMeshInstance : MonoBehaviour
	{
		SpriteMesh mesh;

		public SpriteMesh spriteMesh
		{
			get { return mesh; }
			set
			{
				mesh = value;
				if (value != null)
				{
					Debug.Log(name + " <- " + value.name);
				}
			}
		}
	}
}
