// Stand-in for Unity's Transform and RectTransform: parent and ordered children, local and world
// position, rotation and scale. The rect of a RectTransform is centred on its pivot.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal Transform parent { get { return parentTransform; } }

		internal Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : Quaternion.Multiply(parentTransform.rotation, localRotation); }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		internal Vector3 TransformPoint(Vector3 point)
		{
			return Vector3.Add(position, Quaternion.Rotate(rotation, Vector3.Scale(lossyScale, point)));
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			var s = lossyScale;
			var p = Quaternion.Rotate(Quaternion.Inverse(rotation), Vector3.Subtract(point, position));
			return new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRotation = Quaternion.Multiply(localRotation, Quaternion.Euler(xAngle, yAngle, zAngle));
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			var worldPosition = position;
			var worldRotation = rotation;
			var worldScale = lossyScale;
			Attach(p);
			if (worldPositionStays)
			{
				position = worldPosition;
				localRotation = p == null ? worldRotation : Quaternion.Multiply(Quaternion.Inverse(p.rotation), worldRotation);
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ps.x == 0 ? 0 : worldScale.x / ps.x, ps.y == 0 ? 0 : worldScale.y / ps.y, ps.z == 0 ? 0 : worldScale.z / ps.z);
			}
			Engine.RefreshActive(gameObject);
		}

		internal void Attach(Transform p)
		{
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = p;
			if (p != null)
				p.children.Add(this);
		}

		internal virtual void CopyTo(Transform other)
		{
			other.localPosition = localPosition;
			other.localRotation = localRotation;
			other.localScale = localScale;
		}

		internal void HandOver(Transform other)
		{
			CopyTo(other);
			other.parentTransform = parentTransform;
			if (parentTransform != null)
				parentTransform.children[parentTransform.children.IndexOf(this)] = other;
			other.children.AddRange(children);
			foreach (var child in children)
				child.parentTransform = other;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().AsEnumerable().GetEnumerator();
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }

		public Rect rect
		{
			// Takes the pivot as the middle and sizeDelta as the whole size, whereas Unity's rect
			// also depends on pivot and anchors.
			get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); }
		}

		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			var r = rect;
			fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
			fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
			fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
			fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
		}

		internal override void CopyTo(Transform other)
		{
			base.CopyTo(other);
			if (other is RectTransform rt)
				rt.sizeDelta = sizeDelta;
		}
	}
}
