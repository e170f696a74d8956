/*
 * Grows or shrinks arrays by one element without changing the caller's array. Each Add and Remove
 * copies the input into an ArrayList, appends the new item or drops the item at an index, then
 * builds a fresh typed array with ToArray. The overloads differ only in element type, and a
 * generic Add covers any other type. Create fills a new int array with one value. Callers must
 * keep the returned array, since the argument keeps its old length. Each call costs a full copy,
 * so growing an array n times copies on the order of n squared elements.
 */
using System.Collections;

public class ArrayHelper
{
	/// <summary>
	/// Create an array of a given size with the specified initial value.
	/// </summary>

	static public int[] Create (int count, int initialValue)
	{
		// A negative count makes the allocation throw OverflowException, and zero gives an empty
		// array; Create(3, 7) returns {7, 7, 7}.
		int[] arr = new int[count];
		for (int i = 0; i < count; ++i) arr[i] = initialValue;
		return arr;
	}


	/// <summary>
	/// Add a string to an array (generic).
	/// </summary>

	static public string[] Add (string n, string[] list)
	{
		// Iterating a null list throws NullReferenceException, while an empty list yields a
		// one-element result.
		ArrayList mArr = new ArrayList();
		foreach (string s in list) mArr.Add(s);

		mArr.Add(n);
		// ToArray with the element type builds a real string[] rather than object[], so the as
		// cast succeeds; Add("c", {"a","b"}) returns {"a","b","c"} and the input stays two long.
		return (mArr.ToArray(typeof(string)) as string[]);
	}

	static public string[] Remove (int index, string[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (string s in list) mArr.Add(s);

		// RemoveAt shifts later items down and throws ArgumentOutOfRangeException when index is
		// negative or not below the length; Remove(0, {"a","b"}) returns {"b"}.
		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(string)) as string[]);
	}

	
	/// <summary>
	/// Add a boolean to an array (generic).
	/// </summary>
	static public bool[] Add (bool n, bool[] list)
	{
		ArrayList mArr = new ArrayList();
		// Each bool is boxed on its way into the ArrayList and unboxed again when ToArray copies
		// into a bool[]. The other value-type overloads work the same way.
		foreach (bool b in list) mArr.Add(b);

		mArr.Add(n);
		return (mArr.ToArray(typeof(bool)) as bool[]);
	}

	static public bool[] Remove (int index, bool[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (bool b in list) mArr.Add(b);

		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(bool)) as bool[]);
	}

	
	/// <summary>
	/// Add an integer to an array (generic).
	/// </summary>

	static public int[] Add (int n, int[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (int i in list) mArr.Add(i);

		mArr.Add(n);
		return (mArr.ToArray(typeof(int)) as int[]);
	}

	static public int[] Remove (int index, int[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (int i in list) mArr.Add(i);

		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(int)) as int[]);
	}

	/// <summary>
	/// Add a float to an array (generic).
	/// </summary>

	static public float[] Add (float n, float[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (float f in list) mArr.Add(f);

		mArr.Add(n);
		return (mArr.ToArray(typeof(float)) as float[]);
	}

	static public float[] Remove (int index, float[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (float f in list) mArr.Add(f);

		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(float)) as float[]);
	}

	/// <summary>
	/// Add a color to an array (generic).
	/// </summary>

	static public UnityEngine.Color[] Add (UnityEngine.Color n, UnityEngine.Color[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (UnityEngine.Color c in list) mArr.Add(c);

		mArr.Add(n);
		// Color is a struct, so the result holds copies of the values and editing it leaves the
		// input's entries as they were.
		return (mArr.ToArray(typeof(UnityEngine.Color)) as UnityEngine.Color[]);
	}

	static public UnityEngine.Color[] Remove (int index, UnityEngine.Color[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (UnityEngine.Color c in list) mArr.Add(c);

		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(UnityEngine.Color)) as UnityEngine.Color[]);
	}

	/// <summary>
	/// Add a vector2 to an array (generic).
	/// </summary>

	static public UnityEngine.Vector2[] Add (UnityEngine.Vector2 n, UnityEngine.Vector2[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (UnityEngine.Vector2 v in list) mArr.Add(v);

		mArr.Add(n);
		return (mArr.ToArray(typeof(UnityEngine.Vector2)) as UnityEngine.Vector2[]);
	}

	static public UnityEngine.Vector2[] Remove (int index, UnityEngine.Vector2[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (UnityEngine.Vector2 v in list) mArr.Add(v);

		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(UnityEngine.Vector2)) as UnityEngine.Vector2[]);
	}

	/// <summary>
	/// Add a vector3 to an array (generic).
	/// </summary>

	static public UnityEngine.Vector3[] Add (UnityEngine.Vector3 n, UnityEngine.Vector3[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (UnityEngine.Vector3 v in list) mArr.Add(v);

		mArr.Add(n);
		return (mArr.ToArray(typeof(UnityEngine.Vector3)) as UnityEngine.Vector3[]);
	}

	static public UnityEngine.Vector3[] Remove (int index, UnityEngine.Vector3[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (UnityEngine.Vector3 v in list) mArr.Add(v);

		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(UnityEngine.Vector3)) as UnityEngine.Vector3[]);
	}
	
	static public SkillEffect[] Add (SkillEffect n, SkillEffect[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (SkillEffect v in list) mArr.Add(v);

		mArr.Add(n);
		return (mArr.ToArray(typeof(SkillEffect)) as SkillEffect[]);
	}

	static public SkillEffect[] Remove (int index, SkillEffect[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (SkillEffect v in list) mArr.Add(v);

		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(SkillEffect)) as SkillEffect[]);
	}
	
	static public SimpleOperator[] Add (SimpleOperator n, SimpleOperator[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (SimpleOperator v in list) mArr.Add(v);

		mArr.Add(n);
		return (mArr.ToArray(typeof(SimpleOperator)) as SimpleOperator[]);
	}

	static public SimpleOperator[] Remove (int index, SimpleOperator[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (SimpleOperator v in list) mArr.Add(v);

		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(SimpleOperator)) as SimpleOperator[]);
	}
	
	/// <summary>
	/// The same copy-then-append pattern as the built-in element types, here producing an
	/// AttackSelection[].
	/// </summary>
	static public AttackSelection[] Add (AttackSelection n, AttackSelection[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (AttackSelection v in list) mArr.Add(v);

		mArr.Add(n);
		return (mArr.ToArray(typeof(AttackSelection)) as AttackSelection[]);
	}

	static public AttackSelection[] Remove (int index, AttackSelection[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (AttackSelection v in list) mArr.Add(v);

		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(AttackSelection)) as AttackSelection[]);
	}
	
	static public EquipSet[] Add (EquipSet n, EquipSet[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (EquipSet v in list) mArr.Add(v);

		mArr.Add(n);
		return (mArr.ToArray(typeof(EquipSet)) as EquipSet[]);
	}

	static public EquipSet[] Remove (int index, EquipSet[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (EquipSet v in list) mArr.Add(v);

		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(EquipSet)) as EquipSet[]);
	}
	
	static public ItemDropType[] Add (ItemDropType n, ItemDropType[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (ItemDropType v in list) mArr.Add(v);

		mArr.Add(n);
		return (mArr.ToArray(typeof(ItemDropType)) as ItemDropType[]);
	}


	/// <summary>
	/// Remove again builds a new array one shorter, with the items after index shifted down by one.
	/// </summary>
	static public ItemDropType[] Remove (int index, ItemDropType[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (ItemDropType v in list) mArr.Add(v);

		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(ItemDropType)) as ItemDropType[]);
	}
	
	static public MusicClip[] Add (MusicClip n, MusicClip[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (MusicClip v in list) mArr.Add(v);

		mArr.Add(n);
		return (mArr.ToArray(typeof(MusicClip)) as MusicClip[]);
	}


	static public MusicClip[] Remove (int index, MusicClip[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (MusicClip v in list) mArr.Add(v);

		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(MusicClip)) as MusicClip[]);
	}
	
	static public UnityEngine.Transform[] Add (UnityEngine.Transform n, UnityEngine.Transform[] list)
	{
		ArrayList mArr = new ArrayList();
		// Transform is a class, so only references are copied and the new array points at the same
		// Transform objects as the input.
		foreach (UnityEngine.Transform v in list) mArr.Add(v);

		mArr.Add(n);
		return (mArr.ToArray(typeof(UnityEngine.Transform)) as UnityEngine.Transform[]);
	}

	static public UnityEngine.Transform[] Remove (int index, UnityEngine.Transform[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (UnityEngine.Transform v in list) mArr.Add(v);
		// A null slot is overwritten with an empty string, but that slot is the one RemoveAt
		// drops, so the string never reaches the typed ToArray. The test is on object, so it is a
		// plain reference check. An out-of-range index already throws on this read, before
		// RemoveAt.
		if(mArr[index] == null)
			mArr[index] = string.Empty;
		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(UnityEngine.Transform)) as UnityEngine.Transform[]);
	}
	
	static public UnityEngine.GameObject[] Add (UnityEngine.GameObject n, UnityEngine.GameObject[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (UnityEngine.GameObject v in list) mArr.Add(v);

		mArr.Add(n);
		return (mArr.ToArray(typeof(UnityEngine.GameObject)) as UnityEngine.GameObject[]);
	}

	static public UnityEngine.GameObject[] Remove (int index, UnityEngine.GameObject[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (UnityEngine.GameObject v in list) mArr.Add(v);
		// Same null-slot handling as the Transform overload; the replaced slot is the one removed.
		if(mArr[index] == null)
			mArr[index] = string.Empty;
		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(UnityEngine.GameObject)) as UnityEngine.GameObject[]);
	}
	
	static public UnityEngine.AudioClip[] Add (UnityEngine.AudioClip n, UnityEngine.AudioClip[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (UnityEngine.AudioClip v in list) mArr.Add(v);

		mArr.Add(n);
		return (mArr.ToArray(typeof(UnityEngine.AudioClip)) as UnityEngine.AudioClip[]);
	}

	static public UnityEngine.AudioClip[] Remove (int index, UnityEngine.AudioClip[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (UnityEngine.AudioClip v in list) mArr.Add(v);
		// Same null-slot handling as the Transform and GameObject overloads.
		if(mArr[index] == null)
			mArr[index] = string.Empty;
		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(UnityEngine.AudioClip)) as UnityEngine.AudioClip[]);
	}
	
	static public ValueCheck[] Add (ValueCheck n, ValueCheck[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (ValueCheck v in list) mArr.Add(v);

		mArr.Add(n);
		return (mArr.ToArray(typeof(ValueCheck)) as ValueCheck[]);
	}
	
	static public ValueCheck[] Remove (int index, ValueCheck[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (ValueCheck v in list) mArr.Add(v);

		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(ValueCheck)) as ValueCheck[]);
	}
	
	static public EffectPrefab[] Add (EffectPrefab n, EffectPrefab[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (EffectPrefab v in list) mArr.Add(v);

		mArr.Add(n);
		return (mArr.ToArray(typeof(EffectPrefab)) as EffectPrefab[]);
	}
	
	/// <summary>
	/// Like every Remove here, it returns a new array one shorter and leaves list untouched.
	/// </summary>
	static public EffectPrefab[] Remove (int index, EffectPrefab[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (EffectPrefab v in list) mArr.Add(v);

		mArr.RemoveAt(index);
		return (mArr.ToArray(typeof(EffectPrefab)) as EffectPrefab[]);
	}
	
	/// <summary>
	/// The non-generic overloads above win overload resolution for their exact types. This one
	/// serves any other element type with the same copy-and-append steps.
	/// </summary>
	static public T[] Add<T> (T n, T[] list)
	{
		ArrayList mArr = new ArrayList();
		foreach (T v in list) mArr.Add(v);

		mArr.Add(n);
		return (mArr.ToArray(typeof(T)) as T[]);
	}
}
