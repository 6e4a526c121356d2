// Blank placeholders for art: every reference field a builder leaves unset gets a blank child named after the field.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public static class Blank
{
	/// <summary>
	/// Instance fields of any visibility. Each lookup also adds DeclaredOnly, so a step of a
	/// base-type walk sees only the fields that type declares itself, including private ones.
	/// </summary>
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>
	/// The blanks become children of the component's own GameObject. The same component is handed
	/// back, so a call can wrap AddComponent directly, as BuildUI does with OptionDialog.
	/// </summary>
	public static T Fill<T>(T component) where T : Component
	{
		FillObject(component, component.gameObject);
		return component;
	}

	// What Unity's deserializer does for [SerializeField] fields the scripts keep protected or private.
	public static void Set(object target, string field, object value)
	{
		// Walks from the runtime type up through its base types, because DeclaredOnly lookups
		// cannot see a private field declared on a base. The first, most derived, match is the one
		// set.
		for (Type type = target.GetType(); type != null; type = type.BaseType) {
			FieldInfo info = type.GetField(field, Fields | BindingFlags.DeclaredOnly);
			if (info != null) {
				info.SetValue(target, value);
				return;
			}
		}
		// A misspelled name in a builder fails here, at registration, rather than leaving the
		// field unset.
		throw new ArgumentException(target.GetType().Name + " has no field " + field);
	}

	/// <summary>
	/// Stops before MonoBehaviour, so Unity's own base classes are never scanned. A field counts
	/// only if it is public or marked [SerializeField].
	/// </summary>
	static void FillObject(object target, GameObject owner)
	{
		for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType) {
			foreach (FieldInfo field in type.GetFields(Fields | BindingFlags.DeclaredOnly)) {
				if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
				Type fieldType = field.FieldType;
				object value = field.GetValue(target);
				if (typeof(GameObject) == fieldType || typeof(Component).IsAssignableFrom(fieldType)) {
					// The cast makes the check use Unity's == on objects, and a field that already
					// holds something is left alone.
					if ((value as UnityEngine.Object) == null) field.SetValue(target, Create(field.Name, fieldType, owner));
				} else if (value is IList list && !(value is string)) {
					// Only items that pass IsSerializable are filled, recursively, with the same
					// owner. A null or empty list, or a list of components, is left as it is.
					foreach (object item in list) if (IsSerializable(item)) FillObject(item, owner);
				} else if (IsSerializable(value)) {
					FillObject(value, owner);
				}
			}
		}
	}

	/// <summary>
	/// Accepts only non-null class instances that are not Unity objects, are marked [Serializable],
	/// and whose type has no namespace, such as nested types of global classes like
	/// Level_Story.Levels.
	/// </summary>
	static bool IsSerializable(object value)
	{
		return value != null && !(value is UnityEngine.Object) && value.GetType().IsClass && value.GetType().IsSerializable && value.GetType().Namespace == null;
	}

	/// <summary>
	/// The child is named after the field and sits at the owner's origin. A GameObject or Transform
	/// field takes the child or its transform; any other type gets AddComponent(type).
	/// </summary>
	static object Create(string name, Type type, GameObject owner)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = owner.transform;
		child.transform.localPosition = Vector3.zero;
		if (type == typeof(GameObject)) return child;
		if (type == typeof(Transform)) return child.transform;
		return child.AddComponent(type);
	}
}
