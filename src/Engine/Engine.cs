using System;

namespace PocketRackO.Engine {
    /// <summary>
    /// Explicit values keep the numeric order EASY &lt; NORMAL &lt; ADVANCED. Renumbering changes
    /// any stored or compared integer.
    /// </summary>
    public enum GameDifficulty : int { EASY = 0, NORMAL = 1, ADVANCED = 2 }

    /// <summary>
    /// Что стратегия помнит об игре: старшую карту колоды
    /// и карты, ушедшие в сброс.
    /// </summary>
    public interface Memory {
        /// <summary>
        /// Возвращает старшую карту колоды
        /// (40, 50 или 60 по числу игроков).
        /// </summary>
        int Max { get; }

        /// <summary>
        /// Возвращает число карт интервала,
        /// которых нет в сбросе.
        /// </summary>
        /// <param name="interval">Интервал значений карт</param>
        int Available(Interval interval);
    }
}
