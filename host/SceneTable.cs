// The engine's part of the scenes and prefabs, which are not written: the root components each scene holds and the
// objects each prefab holds (host/Scenes/). The engine stand-in fills their serialized fields with blanks.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneTable
{
	static bool registered;

	public static void Register()
	{
		if (!registered) Engine.SceneLoaded += HidePanels;
		registered = true;
		RegisterBoot();
		RegisterWorld();
		RegisterBattle();
	}

	static void Roots(params Type[] types)
	{
		foreach (var type in types) Root(type);
	}

	/// <summary>A root object holding one component of that type.</summary>
	static Component Root(Type type)
	{
		var go = new GameObject(type.Name);
		if (Engine.IsButton(type)) go.AddComponent<BoxCollider>();
		return go.AddComponent(type);
	}

	static T Root<T>() where T : Component => (T)Root(typeof(T));

	/// <summary>A child object holding one component of that type, for a field whose type the scene gives.</summary>
	static T Child<T>(Component parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		if (Engine.IsButton(typeof(T))) go.AddComponent<BoxCollider>();
		return go.AddComponent<T>();
	}

	/// <summary>The owner's labels of those names, laid in the panel or row that shows them.</summary>
	static void Labels(Component owner, Component parent, params string[] names)
	{
		foreach (var name in names) owner.GetType().GetField(name).SetValue(owner, Child<UILabel>(parent, name));
	}

	/// <summary>A blocker or disabler laid over its parent (a button): while active, its collider takes the button's touches.</summary>
	static GameObject Overlay(Component parent, string name)
	{
		var overlay = Child<UISprite>(parent, name).gameObject;
		overlay.AddComponent<BoxCollider>();
		return overlay;
	}

	/// <summary>A backdrop: a screen-wide collider on the GUI layer; while active it takes the touches on everything laid before it.</summary>
	static GameObject Backdrop(Component parent, string name)
	{
		var backdrop = new GameObject(name) { layer = LayerMask.NameToLayer("GUI") };
		backdrop.transform.parent = parent.transform;
		backdrop.AddComponent<BoxCollider>().size = new Vector3(100000, 100000, 1);
		return backdrop;
	}

	/// <summary>The scenes' panels are laid out hidden: the game's scripts fade each one in when it shows it.</summary>
	static void HidePanels(string scene)
	{
		foreach (var panel in UnityEngine.Object.FindObjectsOfType<UIPanel>()) panel.alpha = 0;
	}
}
