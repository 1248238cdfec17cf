using System;
using UnityEngine;

public class PetContainer : MonoBehaviour
{
    public int DBId;
    public int Level;
    public float MaxLife;
    public float CurrentLife;
    public float speed = 1.5f;
    public float secondsByMove = 3f;
    public float maxDistanceMove = 3f;

    int seed;
    DateTime createdAt;
    Vector2 initialPosition;
    bool isAutoMoving = false;
    bool isFacingRight = true;
    string currentPlayernameTarget;
    CharacterContainer owner;

    public static PetContainer Find(int dbId)
    {
        foreach (PetContainer petContainer in FindObjectsOfType<PetContainer>())
        {
            if (petContainer.DBId == dbId)
            {
                return petContainer;
            }
        }

        return null;
    }

    public void Init(int seed, DateTime createdAt)
    {
        this.seed = seed;
        this.createdAt = createdAt;
    }

    public void SetDBId(int dbId)
    {
        this.DBId = dbId;
    }

    public void SetInitialPosition(Vector2 position)
    {
        this.initialPosition = position;
        this.transform.position = new Vector3(position.x, position.y, this.transform.position.z);
    }

    public void StartAutoMoving()
    {
        this.isAutoMoving = true;
    }

    /// <summary>
    /// One level every 100 XP, and 20 more maximum life for each level above the first.
    /// </summary>
    public void SetXPAndAutoCalculateLifeAndLevel(int xp)
    {
        this.Level = 1 + xp / 100;
        this.MaxLife = 100 + (this.Level - 1) * 20;
    }

    public void SetCurrentLife(float hp)
    {
        this.CurrentLife = hp;
    }

    public void SetCurrentPlayernameTarget(string playername)
    {
        this.currentPlayernameTarget = playername;
    }

    public void SetOwner(CharacterContainer owner)
    {
        this.owner = owner;
    }

    public void DisplayDamage(float damage)
    {
        GameObject.Instantiate(RessourcesManager.Main.UICanvasHPDamage).GetComponentInChildren<UICanvasHPDamage>().Setup(this.transform.position, damage);
    }

    public void ThrowBallAnim(STCPetAttackAction petAttackAction)
    {
        // Toward the target player when it is in the room, else straight ahead.
        Vector2 direction = Vector2.zero;
        CharacterContainer target = CharacterContainer.Find(this.currentPlayernameTarget);
        if (target)
        {
            direction = target.transform.position - this.transform.position;
        }

        GameObject myBallThrow = GameObject.Instantiate(RessourcesManager.Main.MagicBallPrefab);
        myBallThrow.GetComponent<MagicBall>().OwnerPetDBId = petAttackAction.PetDbId;
        myBallThrow.GetComponent<MagicBall>().ThrowRightSide(this.isFacingRight, this.transform.position, direction);
    }

    public void ForceDisappears()
    {
        Destroy(this.gameObject);
    }

    private void Update()
    {
        if (this.owner)
        {
            // An owned pet keeps one unit behind its owner.
            MoveTo(this.owner.transform.position + new Vector3(-1, 0, 0));
        }
        else if (this.isAutoMoving)
        {
            MoveTo(new Vector3(GetAutoMovingTargetX(), this.initialPosition.y));
        }

        // A pet with a target player in the room looks at it.
        CharacterContainer target = CharacterContainer.Find(this.currentPlayernameTarget);
        if (target)
        {
            SetSide(target.transform.position.x > this.transform.position.x);
        }
    }

    /// <summary>
    /// Every client walks the pet the same way: each spot is drawn from the seed and the number of
    /// moves since the pet's birth, around its initial position and inside the map.
    /// </summary>
    float GetAutoMovingTargetX()
    {
        int move = (int)((DateTime.UtcNow - this.createdAt).TotalSeconds / secondsByMove);
        System.Random random = new System.Random(this.seed + move);
        float x = this.initialPosition.x + ((float)random.NextDouble() * 2 - 1) * maxDistanceMove;
        return Mathf.Clamp(x, Engine.Main.GetMinMapLimitX(), Engine.Main.GetMaxMapLimitX());
    }

    void MoveTo(Vector3 position)
    {
        if (position.x != this.transform.position.x)
        {
            SetSide(position.x > this.transform.position.x);
        }
        position.z = this.transform.position.z;
        this.transform.position = Vector3.MoveTowards(this.transform.position, position, speed * Time.deltaTime);
    }

    void SetSide(bool isRight)
    {
        this.isFacingRight = isRight;

        // Only the sign of the skin's x scale changes, as for the characters.
        Transform skin = GetComponentInChildren<SkinManager>().transform;
        Vector3 newScale = skin.localScale;
        newScale.x = isRight ? Math.Abs(newScale.x) : -Math.Abs(newScale.x);
        skin.localScale = newScale;
    }
}
