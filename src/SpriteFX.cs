/*
 * Provides a persistent singleton of visual effects for tk2d object trees. Fades collect every
 * sprite and text mesh under a root, record their colors, and move alpha toward or away from those
 * colors inside a coroutine. Move and scale helpers wrap iTween calls, and each AndWait variant
 * waits for the animation time so callers can chain them with yield return. LayoutGrid works out
 * centered grid positions, moves the objects there, then parents them to the center point. Blink
 * toggles an object's active state at a fixed rate, either for a set duration or until the object
 * is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class SpriteFX : MonoBehaviour
{
	/// <summary>
	/// Holds the components found under one root, together with their colors as they were when
	/// collected.
	/// </summary>
	private class ObjectGroup
	{
		public List<tk2dSprite> allSpriteObjects = new List<tk2dSprite>();

		public List<tk2dTextMesh> allTextObjects = new List<tk2dTextMesh>();

		public List<Color> spriteObjectColors = new List<Color>();

		public List<Color> textObjectColors = new List<Color>();
	}

	private static SpriteFX _instance;

	private float fxTimer;

	public float animationSpeed;

	/// <summary>
	/// DontDestroyOnLoad is called on every access here, not only when the instance is first
	/// created.
	/// </summary>
	public static SpriteFX instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(SpriteFX)) as SpriteFX;
			}
			if (!_instance)
			{
				GameObject spriteFXObject = new GameObject("_SpriteFX");
				_instance = spriteFXObject.AddComponent<SpriteFX>();
			}
			DontDestroyOnLoad(_instance.gameObject);
			return _instance;
		}
	}

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else if (this != _instance)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Passing an animTime of 0 selects Blink's endless branch. That branch ends only when the
	/// object is destroyed or this component's coroutines stop.
	/// </summary>
	public void ContinuousBlink(GameObject rootObject, float rate = 0.25f)
	{
		StartCoroutine(Blink(rootObject, rate, 0f));
	}

	/// <summary>
	/// Colors are captured index-aligned with the object lists, and Fade relies on index i meaning
	/// the same object in both. Inactive children are included so FadeIn can reach hidden objects
	/// and reactivate them.
	/// </summary>
	private ObjectGroup GetAllFXObjects(GameObject rootGO)
	{
		ObjectGroup objectGroup = new ObjectGroup();
		// The root's own components are added first, at index 0. GetComponentsInChildren also
		// returns the root, so the loops below filter it out to avoid adding it twice.
		tk2dSprite rootSprite = rootGO.GetComponent<tk2dSprite>();
		if (rootSprite != null)
		{
			objectGroup.allSpriteObjects.Add(rootSprite);
		}
		tk2dTextMesh rootTextMesh = rootGO.GetComponent<tk2dTextMesh>();
		if (rootTextMesh != null)
		{
			objectGroup.allTextObjects.Add(rootTextMesh);
		}
		foreach (tk2dSprite sprite in rootGO.GetComponentsInChildren<tk2dSprite>(true))
		{
			if (sprite != rootSprite)
			{
				objectGroup.allSpriteObjects.Add(sprite);
			}
		}
		foreach (tk2dTextMesh textMesh in rootGO.GetComponentsInChildren<tk2dTextMesh>(true))
		{
			if (textMesh != rootTextMesh)
			{
				objectGroup.allTextObjects.Add(textMesh);
			}
		}
		objectGroup.spriteObjectColors.Clear();
		objectGroup.textObjectColors.Clear();
		for (int i = 0; i < objectGroup.allSpriteObjects.Count; i++)
		{
			objectGroup.spriteObjectColors.Add(objectGroup.allSpriteObjects[i].color);
		}
		for (int i = 0; i < objectGroup.allTextObjects.Count; i++)
		{
			objectGroup.textObjectColors.Add(objectGroup.allTextObjects[i].color);
		}
		return objectGroup;
	}

	public void IncreaseSortLayer(GameObject obj)
	{
		// Adds 5 to every sprite under obj, inactive ones included, so repeated calls keep adding.
		// Text meshes are not changed.
		foreach (tk2dSprite sprite in GetAllFXObjects(obj).allSpriteObjects)
		{
			sprite.SortingOrder += 5;
		}
	}

	public void FadeIn(float animTime, GameObject rootObject)
	{
		StartCoroutine(Fade(true, animTime, rootObject));
	}

	/// <summary>
	/// The wait is timed on its own and does not yield on Fade, so the fade's final frame can land
	/// just after this coroutine returns.
	/// </summary>
	public IEnumerator FadeInAndWait(float animTime, GameObject rootObject)
	{
		StartCoroutine(Fade(true, animTime, rootObject));
		yield return new WaitForSeconds(animTime);
	}

	public void FadeOut(float animTime, GameObject rootObject)
	{
		StartCoroutine(Fade(false, animTime, rootObject));
	}

	public IEnumerator FadeOutAndWait(float animTime, GameObject rootObject)
	{
		StartCoroutine(Fade(false, animTime, rootObject));
		yield return new WaitForSeconds(animTime);
	}

	private IEnumerator Fade(bool fadeIn, float fadeTime, GameObject rootObject)
	{
		// Colors are recorded when the fade starts. Only their rgb is kept and alpha is forced to
		// run between 0 and 1, so an original partial alpha is not restored.
		ObjectGroup og = GetAllFXObjects(rootObject);
		if (fadeIn)
		{
			foreach (tk2dSprite sprite in og.allSpriteObjects)
			{
				sprite.gameObject.SetActive(true);
			}
			foreach (tk2dTextMesh textMesh in og.allTextObjects)
			{
				textMesh.gameObject.SetActive(true);
			}
		}
		float fadeTimer = Time.time;
		float fadeFXTime = fadeTime;
		// This counter counts down by deltaTime, starting on the first frame, and t is 1 -
		// counter/fadeTime. Example: with fadeTime 0.5 and 0.1s counted, t is 0.2, giving alpha
		// 0.2 on a fade-in and 0.8 on a fade-out. Color.Lerp clamps t to 0..1.
		float spriteAlphaTimer = fadeFXTime;
		while (Time.time - fadeTimer <= fadeFXTime)
		{
			spriteAlphaTimer -= Time.deltaTime;
			if (fadeIn)
			{
				for (int i = 0; i < og.allSpriteObjects.Count; i++)
				{
					if (og.allSpriteObjects[i] != null)
					{
						og.allSpriteObjects[i].color = Color.Lerp(new Color(og.spriteObjectColors[i].r, og.spriteObjectColors[i].g, og.spriteObjectColors[i].b, 0f), new Color(og.spriteObjectColors[i].r, og.spriteObjectColors[i].g, og.spriteObjectColors[i].b, 1f), 1f - spriteAlphaTimer / fadeFXTime);
					}
				}
				for (int i = 0; i < og.allTextObjects.Count; i++)
				{
					if (og.allTextObjects[i] != null)
					{
						og.allTextObjects[i].color = Color.Lerp(new Color(og.textObjectColors[i].r, og.textObjectColors[i].g, og.textObjectColors[i].b, 0f), new Color(og.textObjectColors[i].r, og.textObjectColors[i].g, og.textObjectColors[i].b, 1f), 1f - spriteAlphaTimer / fadeFXTime);
					}
				}
			}
			else
			{
				for (int i = 0; i < og.allSpriteObjects.Count; i++)
				{
					if (og.allSpriteObjects[i] != null)
					{
						og.allSpriteObjects[i].color = Color.Lerp(new Color(og.spriteObjectColors[i].r, og.spriteObjectColors[i].g, og.spriteObjectColors[i].b, 1f), new Color(og.spriteObjectColors[i].r, og.spriteObjectColors[i].g, og.spriteObjectColors[i].b, 0f), 1f - spriteAlphaTimer / fadeFXTime);
					}
				}
				for (int i = 0; i < og.allTextObjects.Count; i++)
				{
					if (og.allTextObjects[i] != null)
					{
						og.allTextObjects[i].color = Color.Lerp(new Color(og.textObjectColors[i].r, og.textObjectColors[i].g, og.textObjectColors[i].b, 1f), new Color(og.textObjectColors[i].r, og.textObjectColors[i].g, og.textObjectColors[i].b, 0f), 1f - spriteAlphaTimer / fadeFXTime);
					}
				}
			}
			yield return null;
		}
		// A fade-in leaves every object active at its final alpha.
		if (fadeIn)
		{
			yield break;
		}
		// Objects are deactivated only after a fade-out. The null checks here and in the loop above
		// use Unity's overloaded ==, which skips objects destroyed during the fade.
		foreach (tk2dSprite sprite in og.allSpriteObjects)
		{
			if (sprite != null && sprite.gameObject != null)
			{
				sprite.gameObject.SetActive(false);
			}
		}
		foreach (tk2dTextMesh textMesh in og.allTextObjects)
		{
			if (textMesh != null && textMesh.gameObject != null)
			{
				textMesh.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// With a callback name, iTween sends that message to rootObject when the move completes. An
	/// empty name leaves the oncomplete key out.
	/// </summary>
	public void MoveTo(GameObject rootObject, Vector3 targetPosition, [Optional][DefaultParameterValue(1f)] float animTime, [Optional][DefaultParameterValue(iTween.EaseType.spring)] iTween.EaseType easeType, string callBackFunctionName = "")
	{
		if (callBackFunctionName != string.Empty)
		{
			iTween.MoveTo(rootObject, iTween.Hash("position", targetPosition, "easetype", easeType, "oncomplete", callBackFunctionName, "time", animTime));
		}
		else
		{
			iTween.MoveTo(rootObject, iTween.Hash("position", targetPosition, "easetype", easeType, "time", animTime));
		}
	}

	public IEnumerator MoveToAndWait(GameObject rootObject, Vector3 targetPosition, [Optional][DefaultParameterValue(1f)] float animSpeed, [Optional][DefaultParameterValue(iTween.EaseType.spring)] iTween.EaseType easetype, string callbackName = "", GameObject callbackObject = null, object callbackParam = null)
	{
		// The callback path is taken only when all three callback arguments are given. It returns
		// at once, so a caller yielding on it continues right away and the callback fires later.
		// Otherwise the coroutine waits animSpeed seconds, the value passed to iTween as its time.
		if (callbackName != string.Empty && callbackObject != null && callbackParam != null)
		{
			iTween.MoveTo(rootObject, iTween.Hash("position", targetPosition, "time", animSpeed, "easetype", easetype, "oncomplete", callbackName, "oncompletetarget", callbackObject, "oncompleteparams", callbackParam));
			yield break;
		}
		iTween.MoveTo(rootObject, iTween.Hash("position", targetPosition, "time", animSpeed, "easetype", easetype));
		yield return new WaitForSeconds(animSpeed);
	}

	public void MoveBy(GameObject rootObject, Vector3 amountDirection, [Optional][DefaultParameterValue(1f)] float animTime, [Optional][DefaultParameterValue(iTween.EaseType.spring)] iTween.EaseType easeType, string callBackFunctionName = "")
	{
		if (callBackFunctionName != string.Empty)
		{
			iTween.MoveBy(rootObject, iTween.Hash("amount", amountDirection, "easetype", easeType, "oncomplete", callBackFunctionName, "time", animTime));
		}
		else
		{
			iTween.MoveBy(rootObject, iTween.Hash("amount", amountDirection, "easetype", easeType, "time", animTime));
		}
	}

	public IEnumerator MoveByAndWait(GameObject rootObject, Vector3 amountDirection, [Optional][DefaultParameterValue(1f)] float animSpeed, [Optional][DefaultParameterValue(iTween.EaseType.spring)] iTween.EaseType easetype, string callbackName = "", GameObject callbackObject = null, object callbackParam = null)
	{
		if (callbackName != string.Empty && callbackObject != null && callbackParam != null)
		{
			iTween.MoveBy(rootObject, iTween.Hash("amount", amountDirection, "time", animSpeed, "easetype", easetype, "oncomplete", callbackName, "oncompletetarget", callbackObject, "oncompleteparams", callbackParam));
			yield break;
		}
		iTween.MoveBy(rootObject, iTween.Hash("amount", amountDirection, "time", animSpeed, "easetype", easetype));
		yield return new WaitForSeconds(animSpeed);
	}

	/// <summary>
	/// Uses iTween's path key, so the object visits each point in order over animTime, with linear
	/// easing by default.
	/// </summary>
	public void MoveAlongPath(GameObject rootObject, Vector3[] path, [Optional][DefaultParameterValue(1f)] float animTime, [Optional][DefaultParameterValue(iTween.EaseType.linear)] iTween.EaseType easeType)
	{
		iTween.MoveTo(rootObject, iTween.Hash("path", path, "easetype", easeType, "time", animTime));
	}

	public IEnumerator MoveAlongPathAndWait(GameObject rootObject, Vector3[] path, [Optional][DefaultParameterValue(1f)] float animTime, [Optional][DefaultParameterValue(iTween.EaseType.linear)] iTween.EaseType easeType)
	{
		iTween.MoveTo(rootObject, iTween.Hash("path", path, "time", animTime, "easetype", easeType));
		yield return new WaitForSeconds(animTime);
	}

	public void ScaleTo(GameObject rootObject, Vector3 scaleValue, [Optional][DefaultParameterValue(1f)] float animTime, [Optional][DefaultParameterValue(iTween.EaseType.linear)] iTween.EaseType easeType)
	{
		iTween.ScaleTo(rootObject, iTween.Hash("scale", scaleValue, "easetype", easeType, "time", animTime));
	}

	/// <summary>
	/// iTween ScaleFrom sets the object to scaleValue at once and then animates it back to its
	/// current scale.
	/// </summary>
	public void ScaleFrom(GameObject rootObject, Vector3 scaleValue, [Optional][DefaultParameterValue(1f)] float animTime, [Optional][DefaultParameterValue(iTween.EaseType.linear)] iTween.EaseType easeType)
	{
		iTween.ScaleFrom(rootObject, iTween.Hash("scale", scaleValue, "easetype", easeType, "time", animTime));
	}

	public IEnumerator ScaleFromAndWait(GameObject rootObject, Vector3 scaleValue, [Optional][DefaultParameterValue(1f)] float animTime, [Optional][DefaultParameterValue(iTween.EaseType.linear)] iTween.EaseType easeType)
	{
		iTween.ScaleFrom(rootObject, iTween.Hash("scale", scaleValue, "easetype", easeType, "time", animTime));
		yield return new WaitForSeconds(animTime);
	}

	/// <summary>
	/// scaleValue is passed as x and y to iTween.ScaleFrom, so the object starts at that x/y scale
	/// and returns to its current one. z is not touched.
	/// </summary>
	public void ScaleBy(GameObject rootObject, float scaleValue, [Optional][DefaultParameterValue(1f)] float animTime, [Optional][DefaultParameterValue(iTween.EaseType.linear)] iTween.EaseType easeType)
	{
		iTween.ScaleFrom(rootObject, iTween.Hash("x", scaleValue, "y", scaleValue, "easetype", easeType, "time", animTime));
	}

	public IEnumerator ScaleByAndWait(GameObject rootObject, float scaleValue, [Optional][DefaultParameterValue(1f)] float animTime, [Optional][DefaultParameterValue(iTween.EaseType.linear)] iTween.EaseType easeType)
	{
		iTween.ScaleFrom(rootObject, iTween.Hash("x", scaleValue, "y", scaleValue, "easetype", easeType, "time", animTime));
		yield return new WaitForSeconds(animTime);
	}

	public void PunchScale(GameObject rootObject, float animTime = 0.5f)
	{
		// Punch amounts of 0.5 on x and y; BiggerPunchScale uses 1.5.
		iTween.PunchScale(rootObject, iTween.Hash("x", 0.5f, "y", 0.5f, "time", animTime));
	}

	public void BiggerPunchScale(GameObject rootObject, float animTime = 0.5f)
	{
		iTween.PunchScale(rootObject, iTween.Hash("x", 1.5f, "y", 1.5f, "time", animTime));
	}

	public IEnumerator BiggerPunchScale(GameObject rootObject, float animTime = 0.5f, string callbackName = "", GameObject callbackObject = null, object callbackParam = null)
	{
		// With a full callback this yields one frame and does not wait for the punch. Otherwise it
		// waits animTime and then one more frame.
		if (callbackName != string.Empty && callbackObject != null && callbackParam != null)
		{
			iTween.PunchScale(rootObject, iTween.Hash("x", 1.5f, "y", 1.5f, "time", animTime, "oncomplete", callbackName, "oncompletetarget", callbackObject, "oncompleteparams", callbackParam));
		}
		else
		{
			iTween.PunchScale(rootObject, iTween.Hash("x", 1.5f, "y", 1.5f, "time", animTime));
			yield return new WaitForSeconds(animTime);
		}
		yield return null;
	}

	public IEnumerator LayoutGrid(List<GameObject> objectsToLayout, Transform centerPoint, int columns, float xSpacing, float xOffset, bool waitUntilFinished = false, bool animate = true, float ySpacing = 0f, float yOffset = 0f)
	{
		// A value of 0 means "use the x value", so a y spacing or offset of 0 is only possible
		// when the matching x value is also 0.
		if (ySpacing == 0f)
		{
			ySpacing = xSpacing;
		}
		if (yOffset == 0f)
		{
			yOffset = xOffset;
		}
		if (waitUntilFinished)
		{
			// Yielding on the started coroutine makes the caller wait for the whole layout,
			// including its 1-second pause.
			yield return StartCoroutine(CreateGridList(objectsToLayout, centerPoint, columns, xSpacing, xOffset, ySpacing, yOffset, animate));
		}
		else
		{
			StartCoroutine(CreateGridList(objectsToLayout, centerPoint, columns, xSpacing, xOffset, ySpacing, yOffset, animate));
		}
	}

	private IEnumerator CreateGridList(List<GameObject> objList, Transform centerPoint, int columns, float xSpacing, float xOffset, float ySpacing, float yOffset, bool animate)
	{
		List<Vector3> posList = new List<Vector3>();
		for (int i = 0; i < objList.Count; i++)
		{
			Vector3 position = centerPoint.position;
			// Each row is placed by its own item count and the rows by the total row count.
			// columns must be above 0, because it is an integer divisor. Example: 5 items, 3
			// columns, spacing 2, offsets 0. Row 0 has 3 items and gets x of -3, -1, 1. Row 1 has
			// 2 items and gets x of -2, 0. With 2 rows, y is -2 for row 0 and 0 for row 1.
			position += new Vector3((i % columns) * xSpacing - xSpacing * ((objList.Count - i / columns * columns >= columns) ? columns : (objList.Count - i / columns * columns)) / 2f + xOffset, (i / columns) * ySpacing - ySpacing * ((objList.Count - 1) / columns + 1) / 2f + yOffset, 0f);
			posList.Add(position);
		}
		for (int i = 0; i < objList.Count; i++)
		{
			if (animate)
			{
				// Animated moves take 0.5s with linear easing. Without animation the object is
				// placed directly.
				MoveTo(objList[i], posList[i], 0.5f, iTween.EaseType.linear);
			}
			else
			{
				objList[i].transform.position = posList[i];
			}
		}
		// The 1-second pause is longer than the 0.5s moves, so they have finished before each
		// object is rescaled to 1 and parented to centerPoint. Setting transform.parent keeps the
		// world position.
		yield return new WaitForSeconds(1f);
		for (int i = 0; i < objList.Count; i++)
		{
			ScaleTo(objList[i], new Vector3(1f, 1f, 1f), 1f, iTween.EaseType.linear);
			objList[i].transform.parent = centerPoint;
		}
	}

	private IEnumerator Blink(GameObject obj, float blinkRate = 0.25f, float animTime = 3f)
	{
		float blinkRateTimer = Time.time;
		// An animTime of 0 or less, or NaN, fails the > 0 test and runs the loop below forever,
		// ending only when obj is destroyed.
		if (!(animTime > 0f))
		{
			while (true)
			{
				if (obj == null)
				{
					yield break;
				}
				// Toggles once more than blinkRate seconds have passed since the last toggle. A
				// rate of 0.25 switches roughly every quarter second. activeInHierarchy is
				// checked, so an object under an inactive parent reads as inactive and is set
				// active on each toggle.
				if (Time.time - blinkRateTimer > blinkRate)
				{
					if (obj.activeInHierarchy)
					{
						obj.SetActive(false);
					}
					else
					{
						obj.SetActive(true);
					}
					blinkRateTimer = Time.time;
				}
				yield return null;
			}
		}
		// The timed branch stops in whatever state the last toggle left and does not restore the
		// original active state.
		float timer = Time.time;
		while (Time.time - timer <= animTime)
		{
			if (obj == null)
			{
				break;
			}
			if (Time.time - blinkRateTimer > blinkRate)
			{
				if (obj.activeInHierarchy)
				{
					obj.SetActive(false);
				}
				else
				{
					obj.SetActive(true);
				}
				blinkRateTimer = Time.time;
			}
			yield return null;
		}
	}
}
