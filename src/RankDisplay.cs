/*
 * Shows rank text such as [2/4] from the game manager's rank event and pulses when the rank
 * changes; it starts hidden.
 */
using TMPro;
using UnityEngine;

public class RankDisplay : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;

    [SerializeField] string format = "[{0}/{1}]";

    Animator animator;

    int rank;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        gameObject.SetActive(false);
        GameManager.Instance.PlayerRankChanged += UpdateRank;
    }

    public void UpdateRank(int rank, int maxRank)
    {
        // Hidden when maxRank is 1 or less, and the stored rank then stays the same.
        gameObject.SetActive(maxRank > 1);

        if (maxRank > 1) {
            if (rank != this.rank) {
                animator.SetTrigger("Pulse");
            }

            this.rank = rank;
            text.text = string.Format(format, rank, maxRank);
        }
    }
}
