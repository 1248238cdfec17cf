/*
 * Mouse-following tooltip singleton: ShowText sets translated text and shows it, HideMe hides it,
 * and Update repositions it near the cursor each frame while it is visible.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelTooltip : PanelBase
{
	public static PanelTooltip Instance;
	public GameObject goText;

	void Awake()
	{
		Instance = this;
		this.Hide();
	}

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		if(IsHidden() == false)
		{

                float height = goText.transform.GetComponent<RectTransform>().rect.height;
                float width = goText.transform.GetComponent<RectTransform>().rect.width;

                Vector3 mousePosition = Input.mousePosition;

                // Worked case with a 200×40 text on a 1920×1080 screen and the cursor at (1800,
                // 20): the offset gives (1900, -70); x exceeds 1720 so it becomes 1700; y is below
                // 40 so it becomes 40 + 50 + 50 = 140.
                mousePosition.x += 100;

                mousePosition.y += -90;

                if (mousePosition.x > Screen.width - (width))
                {
                    mousePosition.x += -(width);
                }

                float otherEdgeY = Screen.height - height - 0;

                if (mousePosition.y > otherEdgeY) 
				{
                    mousePosition.y = otherEdgeY;
                }
				
				otherEdgeY = height + 50;

				if(mousePosition.y < height)
				{
					mousePosition.y = otherEdgeY + 50;
				}

                transform.position = mousePosition;
		}
	}

	public static void ShowText(string text)
	{
		// While shown, further ShowText calls are ignored until HideMe; text must not be null,
		// since Trim is called on it.
		if(Instance && Instance.IsHidden() == true && string.IsNullOrEmpty(text.Trim()) == false)
		{
			Instance.goText.GetComponent<Text>().text = Translate.Get(text);
			Instance.Show();
		}
	}

	public static void HideMe()
	{
		if(Instance && Instance.IsHidden() == false)
		{
			Instance.Hide();
		}
	}
}
