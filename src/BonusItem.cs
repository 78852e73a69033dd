using UnityEngine;

/// <summary>
/// The bonus item that PlatformManager puts between two platforms. The player who touches it is
/// coloured and carried through the next platforms by auto moves.
/// </summary>
public class BonusItem : Platform
{
    private const int AutoMoves = 3;

    void OnTriggerEnter2D(Collider2D col)
    {
        PlayerController player = col.GetComponent<PlayerController>();
        if (player == null)
        {
            return;
        }
        player.autoMoveCount += AutoMoves;
        player.ChangeColor(true);
        gameObject.SetActive(false);
    }
}
