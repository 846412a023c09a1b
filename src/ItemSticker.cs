/*
 * A draggable sticker whose picture and sound pass through a file cache. StartDownloadResources
 * serves urlImg on Start and urlAudio on every press from Application.persistentDataPath, and
 * downloads from LocalPathUtils.domain first when the file is absent. Dragging moves the sticker
 * by the pointer delta; releasing clamps its position and plays one of three random DOTween
 * motions beside a spawned effect object, which PlayEffect destroys two seconds later.
 */
using System.Collections;
using System.IO;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ItemSticker : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
	private RectTransform rectransform;
	private Canvas canvas;
	public GameObject Image;
	public GameObject StikerDetailPrefab;
	public string urlAudio;
	public string urlImg;
	public AudioSource audioSource;
	public int id;
	public int topicId;
	
	public GameObject effect;
	public int idLesson;
	public string postionSticker;
	// Use this for initialization
	void Start ()
	{
		rectransform = GetComponent<RectTransform>();
		canvas = FindObjectOfType<Canvas>();
		if (!string.IsNullOrEmpty(urlImg))
		{
			StartDownloadResources("img", urlImg);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		// The screen-pixel delta is converted to canvas units; a 20 px drag at scale factor 2
		// moves the sticker 10 units.
		rectransform.anchoredPosition += eventData.delta / canvas.scaleFactor;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Rewinds running tweens to their start and then kills them without completing, so a press
		// during a motion leaves the sticker at the tween's starting state.
		transform.DORestart(true);
		transform.DOKill(false);
		if (!string.IsNullOrEmpty(urlAudio))
		{
			StartDownloadResources("au", urlAudio);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		//check position - start
		Vector2 newPos = rectransform.anchoredPosition;
		// Keeps the sticker inside ±600 horizontally and ±300 vertically; for example (750, -20)
		// becomes (600, -20).
		newPos.x = Mathf.Clamp(newPos.x, -600f,600f);
		newPos.y = Mathf.Clamp(newPos.y, -300,300f);
		rectransform.anchoredPosition  = newPos;
		//check position - end
		StartCoroutine(PlayEffect());
	}

	/// <summary>
	/// play effect from 3 option
	/// </summary>
	/// <returns></returns>
	IEnumerator PlayEffect()
	{
		// The integer upper bound is exclusive, so the result is 0, 1 or 2.
		int random = Random.Range(0, 3);
		GameObject effectObject;
		// The two-argument Vector3 places the effect at the sticker's x and y with z set to 0.
		effectObject = Instantiate(effect, new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y),
			Quaternion.identity);
		switch (random)
		{
			case 0:
				transform.DOShakePosition(2f, new Vector3(20f, 20f, 1f), 17, 44f);
				break;
			case 1:
				transform
					.DOPunchPosition(new Vector3(0f, 100f, 1f), 2f, 5, 0)
					.SetEase(Ease.OutBounce);
				break;
			case 2:
				transform
					.DOPunchScale(new Vector3(0.2f, 0.2f, 1f), 1f, 1, 0f)
					.SetEase(Ease.Linear).SetLoops(2,LoopType.Restart);
				break;
		}

		// Two seconds covers the longest motion: the 2 s shake, the 2 s punch, or two 1 s scale
		// loops.
		yield return new WaitForSeconds(2f);
		Destroy(effectObject);
	}

	IEnumerator LoadAudio(string url)
	{
		using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG))
		{
			// The timeout is in seconds; a request that is still running after 2 s is aborted.
			www.timeout = 2;
			yield return www.SendWebRequest();

			if (www.isNetworkError || www.isHttpError)
			{
				Debug.Log(www.error);
			}
			else
			{
				// An empty body plays nothing.
				if (www.downloadHandler.data.Length > 0)
				{
					AudioClip clip = NAudioPlayer.FromMp3Data(www.downloadHandler.data);
					audioSource.clip = clip;
					audioSource.Play();
				}
			}
		}
	}

	void LoadImageLocal(string localPath)
	{
		if (File.Exists(localPath))
		{
			byte[] bytebuffer = File.ReadAllBytes(localPath);
			if (bytebuffer.Length > 0)
			{
				// The 8×8 size is replaced by the image's own size when LoadImage succeeds.
				Texture2D texture = new Texture2D(8, 8);
				texture.LoadImage(bytebuffer);

				// Bottom-left pivot and one pixel per unit.
				Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.0f, 0.0f), 1.0f);
				gameObject.GetComponent<Image>().enabled = true;
				gameObject.GetComponent<Image>().sprite = sprite;
			}
		}
	}
        
	private IEnumerator SaveResourceFile(string type, string url, string localPath)
	{
		using (UnityWebRequest www = UnityWebRequest.Get(url))
		{
			// If the request is aborted, the partly written file is removed.
			DownloadHandlerFile dh = new DownloadHandlerFile(localPath)
			{
				removeFileOnAbort = true
			};
			www.downloadHandler = dh;
			www.timeout = 2;
			yield return www.SendWebRequest();
			if (!www.isNetworkError && !www.isHttpError)
			{
				if (type.Equals("img"))
				{
					LoadImageLocal(localPath);
				}
				else
				{
					StartCoroutine(LoadAudio("file://" + localPath));
				}
			}
			else
			{
				// An error answer's body is not the resource: it is not kept as the cached file.
				File.Delete(localPath);
			}
		}
	}

	private void StartDownloadResources(string type, string urlPart)
	{
		// The same relative urlPart is appended to both roots; "/s/a.png" maps to
		// persistentDataPath + "/s/a.png" and to domain + "/s/a.png".
		string localPath = Application.persistentDataPath + urlPart;
		string url = LocalPathUtils.domain + urlPart;
        
		if (!File.Exists(localPath))
		{
			StartCoroutine(SaveResourceFile(type, url, localPath));
		}
		else
		{
			if (type.Equals("img"))
			{
				LoadImageLocal(localPath);
			}
			else
			{
				StartCoroutine(LoadAudio("file://" + localPath));
			}
		}
	}
        
}
