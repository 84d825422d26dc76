#define TEMP_COLLECTIBLES

using System;
using Chicken.Collectibles;
using Chicken.Extensions;
using Chicken.Obstacles;
using Microsoft.Xna.Framework.Graphics;
using WeeklyChallenge;
using Box2D.XNA;
using Jalnonor.Games.Common.Rendering;
using System.Collections.Generic;
using Chicken.States;
using Chicken.Obstacles.Data;
using Microsoft.Xna.Framework;
using Chicken.Utils;

namespace Chicken.Environment
{
    public class BlockModule
    {
        private const float ExitThreshold = 300;
        public delegate void BlockModuleHandler(BlockModule bm);
        public event BlockModuleHandler PlayerEnteredBlockModule;
        public event BlockModuleHandler PlayerIsAboutToExitModule;

        private GameComponents _components = GameComponents.Instance;

        public BlockModule(Microsoft.Xna.Framework.Vector2 leftPos, Microsoft.Xna.Framework.Vector2 rightPos, LevelChunk chunk)
        {
            LevelChunk = chunk;
            _model = new BlockModuleModel();
            LeftPos = leftPos;
            RightPos = rightPos;
            _obstacles = new List<InLevelObstacle>();
            _tempObstacles = new List<InLevelObstacle>();
            _collectibles = new List<InLevelCollectible>();
            _edibles = new List<InLevelCollectible>(); 
            _leftBlocks = new List<InLevelBlock>();
            _rightBlocks = new List<InLevelBlock>();
            _playerEnteredBM = false;
        }

        internal void RemoveAndDestroy()
        {
            foreach (var block in _leftBlocks)
            {
                block.RemoveAndDestroy();
            }

            foreach (var block in _rightBlocks)
            {
                block.RemoveAndDestroy();
            }

            foreach (var col in _collectibles)
            {
                col.RemoveAndDestroy();
            }

            foreach (var obst in _obstacles)
            {
                obst.RemoveAndDestroy();
            }

            foreach (var edi in _edibles)
            {
                edi.RemoveAndDestroy();
            }
        }


        List<InLevelBlock> _leftBlocks;
        List<InLevelBlock> _rightBlocks;

        List<InLevelCollectible> _collectibles;

        //Obstacles
        List<InLevelObstacle> _obstacles;
        List<InLevelObstacle> _tempObstacles;

        //Edibles
        List<InLevelCollectible> _edibles;

        private BlockModuleModel _model;

        private bool _playerEnteredBM;
        private bool _playerExitingBM;

        public void Update(GameTime gameTime)
        {
            foreach (var obstacle in _obstacles)
            {
                _tempObstacles.Add(obstacle);
            }
            foreach (var obstacle in _tempObstacles)
            {
                obstacle.Update(gameTime);
            }
            _tempObstacles.Clear();
            foreach (var edibles in _edibles)
            {
                edibles.Update(gameTime);
            }
            #region Temp collectibles
            foreach (var collectible in _collectibles)
            {
                collectible.Update(gameTime);
            }
            #endregion
            #region Enter block module check
            
            Microsoft.Xna.Framework.Vector2 playerPos = _components.GameplayScreen.TestSubject.Position.WorldToVisual();
#region event stuff
                    //event handling
            if (!_playerEnteredBM)
            {
                if(playerPos.Y >= ModuleStart && playerPos.Y < ModuleEnd)
                {
                    _playerEnteredBM = true;
                    if(PlayerEnteredBlockModule!=null)
                        PlayerEnteredBlockModule(this);
                }
            }
            if(!_playerExitingBM)
            {
                if(playerPos.Y+ExitThreshold > ModuleEnd)
                {
                    _playerExitingBM = true;
                    if(PlayerIsAboutToExitModule!=null)
                        PlayerIsAboutToExitModule(this);
                }
            }
            #endregion
            #endregion
        }

        public void DrawBehindObstacles(GameTime gameTime)
        {
            foreach (InLevelObstacle obstacle in _obstacles)
                obstacle.DrawBehind(gameTime);

        }

        public void DrawInFrontObstacles(GameTime gameTime)
        {
            foreach (InLevelObstacle obstacle in _obstacles)
                obstacle.DrawInFrontOfChicken(gameTime);

        }
        public void DrawColsAndEdibles(GameTime gameTime)
        {
            foreach (var edible in _edibles)
                edible.Draw(gameTime);

#if TEMP_COLLECTIBLES
            foreach (InLevelCollectible collectible in _collectibles)
                collectible.Draw(gameTime);
#endif
            
        }


        public void DrawBlocks()
        {
            foreach (InLevelBlock block in _leftBlocks)
                block.Draw();
            foreach (InLevelBlock block in _rightBlocks)
                block.Draw();
        }

        public void DrawBoltz()
        {
            foreach (InLevelBlock block in _leftBlocks)
                block.DrawBoltz();
            foreach (InLevelBlock block in _rightBlocks)
                block.DrawBoltz();
        }

        public void Reset()
        {
            _playerEnteredBM = false;
            _playerExitingBM = false;
        }

        #region Getters & Setters
        public float ModuleStart {get { return LeftPos.Y; } }
        public float ModuleEnd { get { return LeftPos.Y + Height; } }
        public LevelChunk LevelChunk { get; protected set; }
        public List<InLevelBlock> LeftBlocks { get { return _leftBlocks; } set { _leftBlocks = value; } }
        public List<InLevelBlock> RightBlocks { get { return _rightBlocks; } set { _rightBlocks = value; } }
        public List<Chicken.Collectibles.InLevelCollectible> Collectibles { get { return _collectibles; } set { _collectibles = value; } }
        public List<Chicken.Obstacles.InLevelObstacle> Obstacles { get { return _obstacles; } set { _obstacles = value; } }
        public List<Chicken.Collectibles.InLevelCollectible> Edibles { get { return _edibles; } set { _edibles = value; } }

        public Microsoft.Xna.Framework.Vector2 LeftPos { get { return _model.LeftPos; } set { _model.LeftPos = value; } }
        public Microsoft.Xna.Framework.Vector2 RightPos { get { return _model.RightPos; } set { _model.RightPos = value; } }
        public float Height { get { return _model.GridYHeight * 600.0f; } }
        public int GridYHeight { get { return _model.GridYHeight; } set { _model.GridYHeight = value; } }
        public int StartGridXWidth { get { return (int)Math.Round((-LeftPos.X + RightPos.X) / 130.0f); } }

        public bool PlayerExitedBM { get { return _playerExitingBM; } set { _playerExitingBM = value; } }
        public bool PlayerEnteredBM { get { return _playerEnteredBM; } set { _playerEnteredBM = value; } }
        #endregion
    }

    public class BlockModuleModel
    {
        public Microsoft.Xna.Framework.Vector2 LeftPos;
        public Microsoft.Xna.Framework.Vector2 RightPos;
        public int GridYHeight;
        public bool FirstTime;
    }
}
