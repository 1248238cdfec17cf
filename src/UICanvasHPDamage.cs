/*
 * Shows a floating damage number. Setup places the object and writes the value with a leading
 * minus sign, then a coroutine drifts it, enlarges the text, shrinks it and destroys the object
 * about a second later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UICanvasHPDamage : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
	
	public void Setup(Vector3 position, float HPDamage)
    {
        this.transform.position = position;

        // A damage of 12.5 shows as "-12.5"; a legacy Text child is used in preference to a
        // TextMeshPro one.
        string textDamage = "-" + HPDamage.ToString();
		if(GetComponentInChildren<Text>())
		{
    		GetComponentInChildren<Text>().text = textDamage;		
		}
		else if(GetComponentInChildren<TMPro.TextMeshProUGUI>())
		{
    		GetComponentInChildren<TMPro.TextMeshProUGUI>().text = textDamage;
		}

        this.StartCoroutine(IEDisplayDamage(this.gameObject));
        
    }
	
    IEnumerator IEDisplayDamage(GameObject go)
    {
		Vector3 position = this.transform.position;
        // The drift is -0.5 to 0.5 sideways and 0.5 to 1 upward, over 0.3 seconds.
        position += new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(0.5f, 1), 0);

		GameObject goText = go.GetComponentInChildren<Text>() ? go.GetComponentInChildren<Text>().gameObject : go.GetComponentInChildren<TMPro.TextMeshProUGUI>().gameObject;
        LeanTween.move(go, position, 0.3f);
        LeanTween.scale(goText, new Vector2(1.2f, 1.2f), 0.3f);

        yield return new WaitForSeconds(1);

        LeanTween.scale(goText, new Vector2(0.5f, 0.5f), 0.05f);

        Destroy(go, 0.05f);
    }
}
