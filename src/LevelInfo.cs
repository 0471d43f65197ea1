using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace OCD {
  /// <summary>
  /// Display data for one stage panel on the level select screen.
  /// </summary>
  public class LevelInfo {
    // the title of any given stage
    public Texture2D StageTitle;
    // The panel rectangle of the stage.
    public Rectangle panelRect;
    // The level index
    public int stage;
    // the info of each stage, mostly from the stageManager.
    public TimeSpan originalStageTime;
    public int stageNo;
    // Star Positions as vectors, since not all stars are in line with eachother.
    public Vector2 starPosition1 = new Vector2(487f, 435f);
    public Vector2 starPosition2 = new Vector2(597f, 435f);
    public Vector2 starPosition3 = new Vector2(707f, 435f);
  }
}
