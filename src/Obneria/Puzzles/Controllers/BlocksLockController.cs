/*
 * Runs a sliding-block puzzle on a board six cells across. Vertical blocks move along Y and all
 * others along X, and a key block leaving past the high end of X on row DestinationY wins. Open
 * sizes the block array from the settings and hands it, with the settings, to the view. Each click
 * gives OnBlocks a block index, and OnBlocks tries to move that block one step in its last
 * direction, reversing and retrying once if that fails. MoveBlock checks bounds and
 * DetectCollision, then updates the coordinate and asks the view to animate. The exiting move
 * passes OnWin to the view.
 */
using Acme.Gui;
using DG.Tweening;
using Extra.Acme.Gui.Interfaces;
using Extra.Acme.Gui.Signals;
using Plugins.Extensions.Zenject.Source.Usage;
using Obneria.Puzzles.Components;
using Obneria.Puzzles.Enums;
using Obneria.Puzzles.Interfaces;
using Obneria.Puzzles.Settings;
using Obneria.Puzzles.Views;
using Obneria.Signals;
using UnityEngine;

namespace Obneria.Puzzles.Controllers
{
    public class BlocksLockController : UxManager, IPuzzle, IOpen<BlocksSettings>
    {
        private readonly BlocksLock _view;
        private readonly NavigationSignal.OnBack _onBack;
        private readonly QuestSignal.GetLock _getLock;
        private LockTrigger _lock;
        private ButtonBlocks[] _blocks;
        /// <summary>
        /// This is the row a key block must be on to leave the board; Open sets it.
        /// </summary>
        private int _destinationY;

        [Inject]
        public BlocksLockController(BlocksLock view, NavigationSignal.OnBack onBack, QuestSignal.GetLock getLock) :
            base(view)
        {
            _view = view;
            _onBack = onBack;
            _getLock = getLock;
        }

        public override void Listen()
        {
            if (_lock == null)
            {
                _getLock.Fire(this);
            }

            _view.Listen(OnBlocks, _onBack.Fire);
        }

        private void OnBlocks(int index)
        {
            // The result of the second attempt is ignored, so a block boxed in both ways stays
            // put.
            if (!MoveBlock(_blocks[index]))
            {
                _blocks[index].ChangeDirection();
                MoveBlock(_blocks[index]);
            }
        }

        public void UnListen()
        {
            _view.Unlisten();
        }

        private bool MoveBlock(ButtonBlocks block)
        {
            if (block.GetType() == BlocksType.Key2 || block.GetType() == BlocksType.Key3)
            {
                // A key exits when its next step would pass 6 minus its length while on the
                // destination row; it then moves three steps at once. Example: a length-2 key at X
                // 4 with LastMove 1 gives 5 > 4, so it lands at X 7.
                if (block.X + block.LastMove > 6 - block.GetLength() && block.Y == _destinationY)
                {
                    block.X = block.X + block.LastMove * 3;
                    _view.MoveBlock(block, OnWin);
                    return true;
                }
            }

            // A key that cannot exit is not vertical, so it falls through to the horizontal branch
            // below.
            if (block.GetType() == BlocksType.Vertical2 || block.GetType() == BlocksType.Vertical3)
            {
                // Y stays within 0 to 6 minus the length; for example, a length-3 block may have Y
                // from 0 to 3.
                if (block.Y + block.LastMove < 0 || block.Y + block.LastMove > 6 - block.GetLength())
                {
                    return false;
                }
                else
                {
                    // Only the cell being entered is tested. For a negative move that is the cell
                    // at Y + LastMove. For a positive move it is Y + length + LastMove - 1, which
                    // for LastMove 1 is the cell just past the block's far end.
                    if (block.LastMove < 0 && DetectCollision(block.X, block.Y + block.LastMove))
                    {
                        return false;
                    }
                    else
                    {
                        if (block.LastMove > 0 &&
                            DetectCollision(block.X, block.Y + block.GetLength() + block.LastMove - 1))
                        {
                            return false;
                        }
                    }

                    block.Y = block.Y + block.LastMove;
                }
            }
            else if (block.X + block.LastMove < 0 || block.X + block.LastMove > 6 - block.GetLength())
            {
                return false;
            }
            else
            {
                // This is the same one-cell test as the vertical branch, applied along X.
                if (block.LastMove < 0 && DetectCollision(block.X + block.LastMove, block.Y))
                {
                    return false;
                }
                else
                {
                    if (block.LastMove > 0 &&
                        DetectCollision(block.X + block.GetLength() + block.LastMove - 1, block.Y))
                    {
                        return false;
                    }
                }

                block.X = block.X + block.LastMove;
            }

            D.Log("start");
            _view.MoveBlock(block);
            return true;
        }

        private bool DetectCollision(int x, int y)
        {
            // Every block is tested, the moving one included; with a one-cell step the tested cell
            // lies outside the moving block.
            for (int i = 0; i < _blocks.Length; i++)
            {
                if (_blocks[i].HavePoint(x, y))
                {
                    return true;
                }
            }

            return false;
        }

        public void ResetPuzzle()
        {
            D.Log("RESET!!!!!!!!!!!!!!!!!!!!!!!");
        }

        private void OnWin()
        {
            _lock.Unlock();
            _view.ShowLights(_onBack.Fire);
        }

        public void SetLock(LockTrigger trigger)
        {
            if (_lock == null)
            {
                _lock = trigger;
                D.Log("Reset");
            }
            else
            {
                if (_lock.Uid != trigger.Uid)
                {
                    _lock = trigger;
                }
            }
        }

        public void Open(BlocksSettings settings)
        {
            _destinationY = settings.DestinationY;
            // The array is created empty and handed to the view. The controller puts no blocks in
            // it itself, but OnBlocks and DetectCollision read its entries.
            _blocks = new ButtonBlocks[settings.BlocksSize()];
            _view.Initialiaze(_blocks, settings);
        }
    }
}
