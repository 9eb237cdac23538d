using System;

namespace PocketRackO.Engine {
    /// <summary>
    /// Explicit values keep the numeric order EASY &lt; NORMAL &lt; ADVANCED. Renumbering changes
    /// any stored or compared integer.
    /// </summary>
    public enum GameDifficulty : int { EASY = 0, NORMAL = 1, ADVANCED = 2 }

    /// <summary>
    /// Интерфейс операционной системы.
    /// </summary>
    public interface Memory {
        /// <summary>
        /// Возвращает данные об общем объеме
        /// памяти, установленной в устройстве. (байты)
        /// </summary>
        int Max { get; }

        /// <summary>
        /// Возвращает информацию об объеме свободных
        /// ресурсов заданного типа. (байты)
        /// </summary>
        /// <param name="i">Тип памяти</param>
        int Available(Interval i);
    }
}
