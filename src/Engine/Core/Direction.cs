/*
 * A fixed set of nine direction instances with inverse pairs, used as navigation results and as
 * dictionary keys. The static constructor links the inverses and records which cardinal directions
 * each diagonal can stand in for. GenerateImplicitDirections uses those records to fill missing
 * cardinal entries of a navigation map from its diagonal entries.
 */
using System.Collections.Generic;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;

namespace Priravia.Engine.Core
{
    /// <summary>
    /// The constructor is private, so equality checks and dictionary lookups rely on the reference
    /// identity of these instances.
    /// </summary>
    public sealed class Direction
    {
        public readonly static Direction
            Right = new Direction("Right"), Left = new Direction("Left"),
            Up = new Direction("Top"), Down = new Direction("Down"),
            UpRight = new Direction("UpRight"), DownLeft = new Direction("DownLeft"),
            UpLeft = new Direction("UpLeft"), DownRight = new Direction("DownRight"),
            None = new Direction("None");

        static Direction()
        {
            Direction.Link(Right, Left);
            Direction.Link(Up, Down);
            Direction.Link(UpRight, DownLeft);
            Direction.Link(UpLeft, DownRight);
            // None is its own inverse.
            Direction.Link(None, None);

            // Each cardinal lists the entries whose presence stops it from being generated from a
            // diagonal.
            Up.isBlockedBy = new Direction[] { Up, UpLeft, UpRight };
            Down.isBlockedBy = new Direction[] { Down, DownLeft, DownRight };
            Left.isBlockedBy = new Direction[] { Left, UpLeft, DownLeft };
            Right.isBlockedBy = new Direction[] { Right, UpRight, DownRight };

            UpLeft.canGenerate = new Direction[] { Up, Left };
            UpRight.canGenerate = new Direction[] { Up, Right };
            DownLeft.canGenerate = new Direction[] { Down, Left };
            DownRight.canGenerate = new Direction[] { Down, Right };
        }

        private Direction[] canGenerate = new Direction[0];
        private Direction[] isBlockedBy = new Direction[0];

        // ------------------------------

        private Direction(string name)
        {
            Name = name;
        }

        private static void Link(Direction direction1, Direction direction2)
        {
            direction1.Inverse = direction2;
            direction2.Inverse = direction1;
        }

        /// <summary>
        /// For every diagonal key, each of its two cardinals is added with the diagonal's value,
        /// unless the map already holds that cardinal or the cardinal's other diagonal. Example:
        /// {UpLeft: a} gains Up: a and Left: a, while {UpLeft: a, UpRight: b} gains only Left: a
        /// and Right: b. Additions are gathered in a separate dictionary because the map can't be
        /// changed while it is being enumerated.
        /// </summary>
        public static void GenerateImplicitDirections<T>(Dictionary<Direction, T> navigation)
        {
            Dictionary<Direction, T> added = new Dictionary<Direction, T>();

            foreach (KeyValuePair<Direction, T> pair in navigation)
            {
                foreach (Direction generable in pair.Key.canGenerate)
                {
                    bool blocked = true;
                    foreach (Direction blocking in generable.isBlockedBy)
                    {
                        if (blocking != pair.Key && navigation.ContainsKey(blocking))
                        {
                            blocked = false;
                            break;
                        }
                    }

                    if (blocked)
                    {
                        added.Add(generable, pair.Value);
                    }
                }
            }

            foreach (KeyValuePair<Direction, T> add in added)
            {
                navigation.Add(add.Key, add.Value);
            }
        }

        // Getter
        // ------

        public string Name { get; private set; }
        public Direction Inverse { get; private set; }

        // ---------------------------

        public override string ToString()
        {
            return Name;
        }
    }
}
