// Stand-in for the Unity engine (UnityEngine): Transform, an object's place in the hierarchy: position, rotation
// and scale relative to its parent, world values worked out through the parents.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }

		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		// The world scale, as a vector (exact without rotated, non-uniformly scaled parents).
		internal Vector3 lossyScale { get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); } }

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		// Setting the parent keeps the world position, rotation and (as far as it can) scale.
		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = p;
			if (p != null)
				p.children.Add(this);
			if (!worldPositionStays)
				return;
			position = pos;
			rotation = rot;
			Vector3 ps = p == null ? Vector3.one : p.lossyScale;
			localScl = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
		}

		// A child by name, or a path of names ("a/b"); inactive children too.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
				if ((t = t.children.Find(c => c.name == part)) == null)
					return null;
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPos + localRot * Vector3.Scale(localScl, p);
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(localRot) * ((parentTransform == null ? p : parentTransform.InverseTransformPoint(p)) - localPos);
			return new Vector3(local.x / localScl.x, local.y / localScl.y, local.z / localScl.z);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			if (relativeTo == Space.World)
				rotation = Quaternion.Euler(eulers) * rotation;
			else
				localRot = localRot * Quaternion.Euler(eulers);
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		// Turns forward toward the point (nothing when at it), up as near worldUp as it can be.
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 direction = worldPosition - position;
			if (direction != Vector3.zero)
				rotation = Quaternion.LookRotation(direction, worldUp);
		}
	}
}
