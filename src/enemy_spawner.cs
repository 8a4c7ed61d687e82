/*
 * Holds max_rockets, a single static integer shared without an instance.
 */
using UnityEngine;

public class enemy_spawner : MonoBehaviour
{
    public static int max_rockets;
}
