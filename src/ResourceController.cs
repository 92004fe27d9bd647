/*
 * Holds the shared assets that boxes and menus use: the effect prefabs that the boxes instantiate
 * and the star sprites that the level buttons show. Awake publishes the component as the static
 * Instance, as AudioManager does.
 */
using UnityEngine;

public class ResourceController : MonoBehaviour
{
    [Header("Effects")]
    public GameObject BoomAnimation;
    public GameObject SmokeEffect;

    [Header("Stars")]
    public Sprite ZeroStar;
    public Sprite OneStar;
    public Sprite TwoStar;
    public Sprite ThreeStar;

    public static ResourceController Instance;

    void Awake()
    {
        Instance = this;
    }
}
