// Stand-in for the Unity engine: a plain replacement with only the members that the game calls, and
// Engine, which plays one frame as the engine's player loop would, for the host to call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>The live objects, the running coroutines and the frame loop.</summary>
public static class Engine {
	public static List<GameObject> objects = new();
	public static List<(MonoBehaviour owner, IEnumerator routine)> routines = new();
	/// <summary>Builds scene n; set by the host.</summary>
	public static Action<int> buildScene;

	public static void frame(float seconds) {
		Time.deltaTime = seconds * Time.timeScale;
		Time.timeSinceLevelLoad += Time.deltaTime;
		var waiting = routines.ToArray();
		var behaviours = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
		foreach (var b in behaviours.Where(b => !b.started)) {
			b.started = true;
			b.call("Start");
		}
		foreach (var b in behaviours) {
			b.call("Update");
		}
		foreach (var r in waiting) {
			bool waits = r.routine.Current is WaitForSeconds w && (w.seconds -= Time.deltaTime) > 0;
			if (!objects.Contains(r.owner.gameObject) || !waits && !r.routine.MoveNext()) {
				routines.Remove(r);
			}
		}
		foreach (var a in objects.SelectMany(g => g.components).OfType<AudioSource>().Where(a => a.isPlaying)) {
			a.time += seconds;
			if (a.time >= a.clip.length) {
				a.time = a.loop ? a.time - a.clip.length : 0;
				a.isPlaying = a.loop;
			}
		}
	}
}

public class Object {
	public static void Destroy(Object obj) {
		foreach (GameObject g in ((GameObject) obj).tree()) {
			Engine.objects.Remove(g);
		}
	}

	/// <summary>Clones a GameObject with its children and components, then runs the clones' Awake.</summary>
	public static Object Instantiate(Object original) {
		GameObject copy = clone((GameObject) original, null);
		foreach (MonoBehaviour b in copy.GetComponentsInChildren<MonoBehaviour>()) {
			b.started = false;
			b.call("Awake");
		}
		return copy;
	}

	static GameObject clone(GameObject original, Transform parent) {
		GameObject copy = new(original.name) { tag = original.tag, activeSelf = original.activeSelf };
		copy.transform.parent = parent;
		copy.transform.localPosition = original.transform.localPosition;
		foreach (Component c in original.components.Where(c => c is not Transform)) {
			Component k = (Component) c.MemberwiseClone();
			k.gameObject = copy;
			copy.components.Add(k);
		}
		foreach (Transform child in original.transform.children) {
			clone(child.gameObject, copy.transform);
		}
		return copy;
	}

	public static T FindObjectOfType<T>() where T : Component {
		return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
	}

	public static void DontDestroyOnLoad(Object target) {
		((target as Component)?.gameObject ?? (GameObject) target).kept = true;
	}
}

public class GameObject : Object {
	public string name;
	public string tag;
	public bool activeSelf = true;
	public bool kept;
	public Transform transform;
	public List<Component> components = new();

	public GameObject(string name) {
		this.name = name;
		this.transform = new Transform { gameObject = this };
		this.components.Add(this.transform);
		Engine.objects.Add(this);
	}

	public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

	public void SetActive(bool value) => activeSelf = value;

	/// <summary>Runs the new component's Awake at once.</summary>
	public T AddComponent<T>() where T : Component, new() {
		T c = new T { gameObject = this };
		components.Add(c);
		(c as MonoBehaviour)?.call("Awake");
		return c;
	}

	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

	/// <summary>This object's components of type T and its descendants', active or not.</summary>
	public T[] GetComponentsInChildren<T>() => tree().SelectMany(g => g.components).OfType<T>().ToArray();

	public IEnumerable<GameObject> tree() => transform.children.SelectMany(c => c.gameObject.tree()).Prepend(this);

	public void SendMessage(string methodName, object value) {
		foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) {
			b.call(methodName, value);
		}
	}
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform => gameObject.transform;

	public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component {
	internal bool started;

	/// <summary>Calls one of the script's own methods by name, as the engine does, if it has it.</summary>
	internal void call(string method, params object[] args) {
		GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
	}

	/// <summary>Runs the routine to its first yield; Engine.frame resumes it.</summary>
	public void StartCoroutine(IEnumerator routine) {
		if (routine.MoveNext()) {
			Engine.routines.Add((this, routine));
		}
	}
}

/// <summary>position is the world position: the parent's plus localPosition.</summary>
public class Transform : Component {
	private Transform _parent;
	public List<Transform> children = new();
	public Vector3 localPosition;

	public Transform parent {
		get => _parent;
		set {
			_parent?.children.Remove(this);
			_parent = value;
			value?.children.Add(this);
		}
	}

	public Vector3 position {
		get => parent == null ? localPosition : parent.position + localPosition;
		set => localPosition = parent == null ? value : value - parent.position;
	}
}

public class RectTransform : Component {
	public Vector2 offsetMin;
	public Vector2 offsetMax;
}

public record struct Vector2(float x, float y) {
	public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
	public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
}

public record struct Vector3(float x, float y, float z) {
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
	public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
}

public static class Mathf {
	public static float Abs(float f) => Math.Abs(f);
}

/// <summary>Set by the host: the mouse button 0 held or lifted this frame, the pointer and the tilt.</summary>
public static class Input {
	public static bool held;
	public static bool lifted;
	public static Vector3 mousePosition;
	public static Vector3 acceleration;

	public static bool GetMouseButton(int button) => button == 0 && held;
	public static bool GetMouseButtonUp(int button) => button == 0 && lifted;
}

public static class Screen {
	public static int width = 800;
}

public static class Application {
	public static int loadedLevel;

	/// <summary>Drops every object not kept by DontDestroyOnLoad, then has the host build the scene.</summary>
	public static void LoadLevel(int index) {
		Engine.objects.RemoveAll(g => !g.kept);
		loadedLevel = index;
		Time.timeSinceLevelLoad = 0;
		Engine.buildScene?.Invoke(index);
	}
}

public static class Time {
	public static float timeScale = 1;
	public static float deltaTime;
	public static float timeSinceLevelLoad;
}

public static class Debug {
	public static void Log(object message) => Console.WriteLine(message);
}

public enum ForceMode2D { Force, Impulse }

/// <summary>Mass and inertia 1; a Force acts over deltaTime, an Impulse whole.</summary>
public class Rigidbody2D : Component {
	public Vector2 velocity;
	public float angularVelocity;

	public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += force * (mode == ForceMode2D.Force ? Time.deltaTime : 1);
	public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) => angularVelocity += torque * (mode == ForceMode2D.Force ? Time.deltaTime : 1);
}

public class Collision2D { }
public class Collider2D : Component { }

public class WaitForSeconds {
	public float seconds;

	public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class AudioClip : Object {
	public float length;
}

/// <summary>Stops at the clip's end and goes back to 0, unless it loops.</summary>
public class AudioSource : Component {
	public AudioClip clip;
	public bool isPlaying;
	public float time;
	public bool loop;

	public void Play() => isPlaying = clip != null;
	public void Pause() => isPlaying = false;
}

/// <summary>Kept in memory for the run.</summary>
public static class PlayerPrefs {
	static Dictionary<string, float> values = new();

	public static float GetFloat(string key, float defaultValue = 0) => values.GetValueOrDefault(key, defaultValue);
	public static void SetFloat(string key, float value) => values[key] = value;
	public static int GetInt(string key, int defaultValue = 0) => (int) GetFloat(key, defaultValue);
	public static void SetInt(string key, int value) => values[key] = value;
	public static void DeleteAll() => values.Clear();
}
