using UnityEngine;

public class MagicBall : MonoBehaviour
{
    public string OwnerPlayername;
    public int OwnerPetDBId;
    public float speed = 8f;
    public float lifeSeconds = 2f;

    Vector2 direction;

    public void ThrowRightSide(bool isFacingRight, Vector2 position, Vector2 direction)
    {
        this.transform.position = new Vector3(position.x, position.y, this.transform.position.z);

        // Without a direction the ball goes straight ahead, on the side the thrower faces.
        if (direction == Vector2.zero)
        {
            direction = isFacingRight ? Vector2.right : Vector2.left;
        }
        this.direction = direction.normalized;

        Destroy(this.gameObject, lifeSeconds);
    }

    private void Update()
    {
        this.transform.Translate(this.direction * speed * Time.deltaTime);
    }

    public void SetOwner(string playername)
    {
        this.OwnerPlayername = playername;
    }

    public bool IsPlayerOwner()
    {
        return !string.IsNullOrEmpty(this.OwnerPlayername);
    }

    public bool IsPetOwner()
    {
        return this.OwnerPetDBId > 0;
    }

    public void Disappears()
    {
        // Hidden at once, so the other colliders of the character it touched in the same step
        // do not count it a second time.
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }
}
