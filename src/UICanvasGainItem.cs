/*
 * Animates a gained reward icon. Setup picks the sprite for the reward type and pops the icon up
 * from its start point, then flies it into finishTo while shrinking it and destroys it. Both
 * tweeners are kept so OnDestroy can kill them, and their kill callbacks destroy the object when
 * the animation cannot finish.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class UICanvasGainItem : MonoBehaviour
{
    public GameObject goItemSprite;
	private Tweener tweener;

	private Tweener tweener3;


	private void Start()
    {
    }

    private void Update()
    {
    }
	public void Setup(string SkChestGain_TYPE_, string valueOrFrameId, Vector2 positionFrom, Transform finishTo)
    {
		// Without a target there is nowhere to fly to, so the object is destroyed at once.
		if(this.transform == null || finishTo == null)
		{
			if(this.gameObject)
			{
				Destroy(this.gameObject);
			}
			return;
		}
		
		this.transform.position = positionFrom;

		switch (SkChestGain_TYPE_)
		{
			case "hat":
			case "haircup":
			case "glasses":
			case "cape":
			case "tshirt":
			case "gloves":
			case "pant":
			case "shoes":
			// The listed cloth names and any unknown type share this branch; an unknown type keeps
			// UNKNOW, and valueOrFrameId is still parsed as an integer id.
			default:

				EnumClothType clothType = EnumClothType.UNKNOW;
				switch(SkChestGain_TYPE_)
				{
					case "hat":
						clothType = EnumClothType.HAT;
						break;
					
					case "haircup":
						clothType = EnumClothType.HAIRCUP;
						break;
					
					case "glasses":
						clothType = EnumClothType.GLASSES;
						break;
					
					case "cape":
						clothType = EnumClothType.CAPE;
						break;
					
					case "tshirt":
						clothType = EnumClothType.TSHIRT;
						break;
					
					case "gloves":
						clothType = EnumClothType.LEFT_GLOVE;
						break;
					
					case "pant":
						clothType = EnumClothType.PANTS;
						break;
					
					case "shoes":
						clothType = EnumClothType.LEFT_SHOE;
						break;
				}
			    this.goItemSprite.GetComponent<Image>().sprite = ClothesManager.Main.getClothSpriteById(clothType, int.Parse(valueOrFrameId));
			    this.goItemSprite.GetComponent<Image>().SetNativeSize();
			    break;
			
			case "techtron":
			    this.goItemSprite.GetComponent<Image>().sprite = RessourcesManager.Main.SpriteTechtron;
			    this.goItemSprite.GetComponent<Image>().SetNativeSize();
			    break;
			
			case "money":
			    this.goItemSprite.GetComponent<Image>().sprite = RessourcesManager.Main.SpriteMoney;
			    this.goItemSprite.GetComponent<Image>().SetNativeSize();
			    break;
			
			// Resource sprites keep the image's current size, unlike the other branches, which
			// call SetNativeSize.
			case "resource":
			    this.goItemSprite.GetComponent<Image>().sprite = InventoryItemsManager.GetSpriteByTypeAndItemId(SkChestGain_TYPE_, int.Parse(valueOrFrameId));
			    break;
		}

		if (this.transform && finishTo)
		{
			float timeToMove = 2;
			float timeToMove2 = 0.5f;
			float DelayToMove = 0.8f;
			// The rise is 1.5 plus 0 to 0.8 units, and the sideways shift is 0 to 1.2 minus 0.6,
			// so it falls between -0.6 and 0.6.
			float RangeToMove = 1.2f;

			Vector2 positionFinish = this.transform.position;
			positionFinish.y += 1.5f + UnityEngine.Random.Range(0, DelayToMove);
			positionFinish.x += UnityEngine.Random.Range(0, RangeToMove) - RangeToMove / 2;

			// Stage one grows the icon from 0 to 0.01 scale over 2 seconds while it rises; stage
			// two, started on completion, shrinks it to 0 over 0.5 seconds while it moves to
			// finishTo.
			this.transform.localScale = new Vector2(0, 0);
			this.transform.DOScale(new Vector2(0.01f, 0.01f), timeToMove).SetEase(Ease.OutQuint);
			this.tweener = this.transform.DOMove(positionFinish, timeToMove).SetEase(Ease.OutQuint).SetLoops(1).OnComplete(() =>
			{
				this.transform.DOScale(new Vector2(0, 0), timeToMove2).SetEase(Ease.OutQuint).SetLoops(1);
				// finishTo is checked again because the target may have been destroyed during the
				// first 2 seconds.
				if (finishTo && this.gameObject)
				{
					this.tweener3 = this.transform.DOMove(finishTo.position, timeToMove2).SetEase(Ease.OutQuint).SetLoops(1).OnComplete(() =>
					{
						if(this.gameObject)
						{
							GameObject.Destroy(this.gameObject);
						}
					});

					this.tweener3.OnKill(()=>
					{
						if(this.gameObject)
						{
							GameObject.Destroy(this.gameObject);
						}
					});
				}
				else
				{
					if(this.gameObject)
					{
						GameObject.Destroy(this.gameObject);
					}
				}

			});

			// If the first move is killed after the target is gone, the object is removed right
			// away.
			this.tweener.OnKill(()=>
			{
				if(!finishTo && this.gameObject)
				{
					GameObject.Destroy(this.gameObject);
				}
			});
		}
    }

	/// <summary>
	/// Kill(false) stops the tweens without jumping to their end, so their OnComplete callbacks do
	/// not run.
	/// </summary>
	private void OnDestroy()
	{
		if (tweener != null)
		{
			tweener.Kill(false);
		}
		if (tweener3 != null)
		{
			tweener3.Kill(false);
		}
	}
}
