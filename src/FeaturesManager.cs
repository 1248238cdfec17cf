/*
 * Scene component holding feature switches; Awake stores it in the static Instance, so the last
 * one to wake is the one Instance points to.
 */
using UnityEngine;

public class FeaturesManager : MonoBehaviour
{
    public static FeaturesManager Instance;

    public bool InventoryEnabled;
    public bool KnowledgesPanelEnabled;
    public bool SkillsBarEnabled;
    public bool MultipleMapEnabled;
    public bool ThrowBallEnabled;

    void Awake()
    {
        Instance = this;
    }
}
