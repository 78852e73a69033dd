/// <summary>
/// Hears a UIViewPager's page moves: each step of a move, and the page where a move ends.
/// </summary>
public interface OnPageChangeListener
{
    void OnPageMove(int page, Position position);
    void OnPageMoveEnd(int page);
}
