/*
 * Builds the level description panel as a tree of child controls, all created once in the
 * constructor. The constructor lays out a centred box, the stage window and title, and three empty
 * star slots, then branches on info.stageNo. Stages 1 to 5 each format their saved best time into
 * a text buffer, pick a star count from fixed time thresholds and add their own images or
 * animations, while stages 6 to 8 get a coming-soon image. A single centred text line is added
 * last, holding the formatted best time, a dashed placeholder or a new-levels notice, chosen from
 * info.originalStageTime. The best times come from static SaveComponent fields and the textures
 * from GlobalAssets, so those must be loaded before a panel is constructed, and the only state
 * written outside the panel is info.panelRect.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury;
using ProjectMercury.Renderers;
using OCD.Controls;

namespace OCD
{
    /// <summary>
    /// Everything this panel shows is added as a child in its constructor, so a changed saved
    /// record only appears once a new panel is built.
    /// </summary>
    public class LevelDescriptionPanel : PanelControl
    {
        /// <summary>
        /// This panel is the key visual on the level description screen. For each level it displays the small background box, which includes the level title,
        /// star awards (already gained and yet to be gained), the world and level number below the title box, any stickmen animations on the panel and personal best
        /// time. The most notable feature of the panel is the animations, which vary from level to level. For example the stickman and coins on the first stage
        /// or the pulsating lasers on the fourth stage.
        /// </summary>
        /// <param name="content">The ContentManager</param>
        /// <param name="info">For each screen we pass a reference to the LevelInfo (<see cref="LevelInfo"/>), so the panel can refer to the individually loaded content specifically for that
        /// screen.</param>
        /// <param name="baseSpark">This reference allows the laser on level 4 to start the spark ParticleEffect, which makes a spark appear on the far end of the laser</param>
        /// <param name="myRenderer">The SpriteBatchRenderer (<see cref="ParticleEffect"/>) is also required for the spark effect to function</param>
        public LevelDescriptionPanel(ContentManager content, LevelInfo info, ParticleEffect baseSpark, SpriteBatchRenderer myRenderer)
        {
            // Subtracting half the texture size from 640 and 380 puts the box's centre at (640,
            // 380) whatever size the texture has.
            ImageControl boxFill = new ImageControl(GlobalAssets.stageSelectBox, new Vector2(640 - GlobalAssets.stageSelectBox.Width / 2, 380 - GlobalAssets.stageSelectBox.Height / 2));
            // Writes the box's bounds back into the shared LevelInfo so other code holding the
            // same info can use the panel area; it reads boxFill.Position, so it has to follow the
            // box's creation.
            info.panelRect = new Rectangle((int)boxFill.Position.X, (int)boxFill.Position.Y, GlobalAssets.stageSelectBox.Width, GlobalAssets.stageSelectBox.Height);

            this.AddChild(boxFill);

            //fill control to cover general box
            ImageControl stageName = new ImageControl(GlobalAssets.stageWindowTex, new Vector2(640 - GlobalAssets.stageWindowTex.Width / 2, 286));
            // Centred horizontally like the box, but 286 is a fixed top edge rather than a centre,
            // so the window's height does not change where it starts.
            this.AddChild(stageName);

            //stage title
            ImageControl stageTitle = new ImageControl(info.StageTitle, new Vector2(640 - info.StageTitle.Width / 2, 203));
            // The title texture comes from info, so each level shows its own; x is recomputed from
            // that texture's width, which keeps titles of any width centred on 640.
            this.AddChild(stageTitle);

            // No stars (these are behind the star awards)
            ImageControl noStar1 = new ImageControl(GlobalAssets.noStarsTexture, new Vector2(486, 434));
            // The empty slots sit at fixed x values 110 pixels apart (486, 596, 706), while the
            // filled stars use info.starPosition1 to 3, so if the two should line up they must be
            // edited together.
            ImageControl noStar2 = new ImageControl(GlobalAssets.noStarsTexture, new Vector2(596, 434));
            ImageControl noStar3 = new ImageControl(GlobalAssets.noStarsTexture, new Vector2(706, 434));
            // All three empty slots are added for every stage, including 6 to 8, and before any
            // star award.
            this.AddChild(noStar1);
            this.AddChild(noStar2);
            this.AddChild(noStar3);

            // Capacity 22 is exactly the length of the notice, counting the double spaces: 3 + 2 +
            // 6 + 2 + 3 + 2 + 4 characters.
            StringBuilderMg newLevels = new StringBuilderMg(22);
            newLevels.Append("NEW  LEVELS  OUT  SOON");
            // Placeholder for a level with no personal time; it is also 22 characters, the
            // 17-character label plus a five-character dashed time.
            StringBuilderMg wrBuilder = new StringBuilderMg(22);
            wrBuilder.Append("PERSONAL  BEST:  --:--");
            // Capacity 26 fits the 17-character label plus a nine-character time such as
            // 02:05.007, which is exactly what each stage block appends, since minutes and seconds
            // are padded to two digits and milliseconds to three.
            StringBuilderMg buildRecord = new StringBuilderMg(26);
            // Only the label is appended here; the time part is added inside whichever stage block
            // matches, so for any stage outside 1 to 5 this buffer keeps just the label.
            buildRecord.Append("PERSONAL  BEST:  ");


            //Check for stages 6-8
            if (info.stageNo == 6 || info.stageNo == 7 || info.stageNo == 8)
            {
                //Coming Soon flag
                ImageControl comingSoon = new ImageControl(GlobalAssets.comingSoonTex, new Vector2(640 - GlobalAssets.comingSoonTex.Width / 2, 326));
                // Laid over the stage window for stages 6 to 8, which get no record text, no stars
                // and no animation from the stage blocks below.
                this.AddChild(comingSoon);
            }

            #region ObjectPlacement

            //Stage 1
            if (info.stageNo == 1)
            {

                //Setting the record time string text to the stage 1 records
                if (SaveComponent.stage1ABest.Minutes < 10)
                {
                    // Pads minutes to two digits: 7 becomes 07, while 12 takes the else branch
                    // unchanged. TimeSpan.Minutes drops whole hours, so 1 h 3 min would show as
                    // 03.
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage1ABest.Minutes);
                }
                else
                {
                    buildRecord.Append(SaveComponent.stage1ABest.Minutes);
                }
                // Traced with a best of 2 min 5.007 s, the three steps append 02, then :05, then
                // .007, giving PERSONAL  BEST:  02:05.007.
                buildRecord.Append(":");
                // Seconds is 0 to 59 and is padded like minutes, so 5 s becomes 05.
                if (SaveComponent.stage1ABest.Seconds < 10)
                {
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage1ABest.Seconds);
                }
                else
                {
                    buildRecord.Append(SaveComponent.stage1ABest.Seconds);
                }
                buildRecord.Append(".");
                // Milliseconds is padded to three digits in two steps: under 10 gets two zeros (7
                // becomes 007), and 10 to 99 gets one (45 becomes 045).
                if (SaveComponent.stage1ABest.Milliseconds < 10)
                {
                    buildRecord.Append("0");
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage1ABest.Milliseconds);
                }
                else if (SaveComponent.stage1ABest.Milliseconds < 100)
                {
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage1ABest.Milliseconds);
                }
                else if (SaveComponent.stage1ABest.Milliseconds < 1000)
                {
                    // TimeSpan.Milliseconds is always 0 to 999, so this branch takes every value
                    // from 100 up and appends it as it is.
                    buildRecord.Append(SaveComponent.stage1ABest.Milliseconds);
                }

                //Determine how many star awards display based on the current stored record
                if (SaveComponent.stage1ABest < TimeSpan.FromDays(1) && SaveComponent.stage1ABest > TimeSpan.FromSeconds(170))
                {
                    // Only times strictly between 170 s and one day reach this branch, so a stored
                    // value of exactly TimeSpan.FromDays(1) earns no star at all.
                    ImageControl star1 = new ImageControl(GlobalAssets.starAward, info.starPosition1);
                    this.AddChild(star1);
                }

                // The upper bound is inclusive here and exclusive in the branch above, so exactly
                // 170 s counts as two stars; 150 s, for example, adds star1 and star2.
                if (SaveComponent.stage1ABest <= TimeSpan.FromSeconds(170) && SaveComponent.stage1ABest > TimeSpan.FromSeconds(120))
                {
                    ImageControl star1 = new ImageControl(GlobalAssets.starAward, info.starPosition1);
                    ImageControl star2 = new ImageControl(GlobalAssets.starAward, info.starPosition2);
                    this.AddChild(star1);
                    this.AddChild(star2);
                }

                // There is no lower bound, so any time up to 120 s, zero included, shows all three
                // stars. The three bands do not overlap and each builds its own star controls, so
                // at most one of them adds children.
                if (SaveComponent.stage1ABest <= TimeSpan.FromSeconds(120))
                {
                    ImageControl star1 = new ImageControl(GlobalAssets.starAward, info.starPosition1);
                    ImageControl star2 = new ImageControl(GlobalAssets.starAward, info.starPosition2);
                    ImageControl star3 = new ImageControl(GlobalAssets.starAward, info.starPosition3);
                    this.AddChild(star1);
                    this.AddChild(star2);
                    this.AddChild(star3);
                }

                //Scratching stickman
                StickmanAnimation scratchManAnim = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 1f / 15f, true, 88, 100, 100, "MenuScratch");
                // Frames come from the shared stickman sheet at 1/15 s each, looping; the
                // remaining numbers and the MenuScratch key are passed straight to
                // StickmanAnimation.
                ImageControl scratchMan = new ImageControl(scratchManAnim, new Vector2(535, 402));
                this.AddChild(scratchMan);

                //Spinning coins
                Animation coinSpinAnim = new Animation(GlobalAssets.coinSheet, 0.075f, true, 9, "MenuCoin");
                // One Animation instance is handed to all three coin controls, placed at the same
                // height 66 pixels apart on x (614, 680, 746).
                ImageControl coin1 = new ImageControl(coinSpinAnim, new Vector2(614, 369));
                this.AddChild(coin1);
                ImageControl coin2 = new ImageControl(coinSpinAnim, new Vector2(680, 369));
                this.AddChild(coin2);
                ImageControl coin3 = new ImageControl(coinSpinAnim, new Vector2(746, 369));
                this.AddChild(coin3);
            }

            //Stage 2
            if (info.stageNo == 2)
            {
                //Setting the record time string text to the stage 2 records
                if (SaveComponent.stage2ABest.Minutes < 10)
                {
                    // Same formatting as stage 1, but reading stage2ABest. Each of the five stage
                    // blocks repeats this code, so a change to the time format has to be made in
                    // all of them.
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage2ABest.Minutes);
                }
                else
                {
                    buildRecord.Append(SaveComponent.stage2ABest.Minutes);
                }
                buildRecord.Append(":");
                if (SaveComponent.stage2ABest.Seconds < 10)
                {
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage2ABest.Seconds);
                }
                else
                {
                    buildRecord.Append(SaveComponent.stage2ABest.Seconds);
                }
                buildRecord.Append(".");
                if (SaveComponent.stage2ABest.Milliseconds < 10)
                {
                    buildRecord.Append("0");
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage2ABest.Milliseconds);
                }
                else if (SaveComponent.stage2ABest.Milliseconds < 100)
                {
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage2ABest.Milliseconds);
                }
                else if (SaveComponent.stage2ABest.Milliseconds < 1000)
                {
                    buildRecord.Append(SaveComponent.stage2ABest.Milliseconds);
                }

                //determine how many star awards display based on the current stored record
                if (SaveComponent.stage2ABest < TimeSpan.FromDays(1) && SaveComponent.stage2ABest > TimeSpan.FromSeconds(190))
                {
                    // Same banding as stage 1 with thresholds of 190 s and 140 s: 200 s gives one
                    // star, 160 s gives two and exactly 140 s gives three.
                    ImageControl star1 = new ImageControl(GlobalAssets.starAward, info.starPosition1);
                    this.AddChild(star1);
                }

                if (SaveComponent.stage2ABest <= TimeSpan.FromSeconds(190) && SaveComponent.stage2ABest > TimeSpan.FromSeconds(140))
                {
                    ImageControl star1 = new ImageControl(GlobalAssets.starAward, info.starPosition1);
                    ImageControl star2 = new ImageControl(GlobalAssets.starAward, info.starPosition2);
                    this.AddChild(star1);
                    this.AddChild(star2);
                }

                if (SaveComponent.stage2ABest <= TimeSpan.FromSeconds(140))
                {
                    ImageControl star1 = new ImageControl(GlobalAssets.starAward, info.starPosition1);
                    ImageControl star2 = new ImageControl(GlobalAssets.starAward, info.starPosition2);
                    ImageControl star3 = new ImageControl(GlobalAssets.starAward, info.starPosition3);
                    this.AddChild(star1);
                    this.AddChild(star2);
                    this.AddChild(star3);
                }

                //Bot enemies
                ImageControl botEnemy1 = new ImageControl(GlobalAssets.menuEnemyTex, new Vector2(495, 309));
                ImageControl botEnemy2 = new ImageControl(GlobalAssets.menuEnemyTex, new Vector2(705, 309));
                this.AddChild(botEnemy1);
                this.AddChild(botEnemy2);

                //Saw animation
                ImageControl sawAnimation = new ImageControl(GlobalAssets.menuSawTex, new Vector2(640, 349), 3);
                this.AddChild(sawAnimation);
            }

            //Stage 3
            if (info.stageNo == 3)
            {
                //Setting the record time string text to the stage 3 records
                if (SaveComponent.stage3ABest.Minutes < 10)
                {
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage3ABest.Minutes);
                }
                else
                {
                    buildRecord.Append(SaveComponent.stage3ABest.Minutes);
                }
                buildRecord.Append(":");
                if (SaveComponent.stage3ABest.Seconds < 10)
                {
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage3ABest.Seconds);
                }
                else
                {
                    buildRecord.Append(SaveComponent.stage3ABest.Seconds);
                }
                buildRecord.Append(".");
                if (SaveComponent.stage3ABest.Milliseconds < 10)
                {
                    buildRecord.Append("0");
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage3ABest.Milliseconds);
                }
                else if (SaveComponent.stage3ABest.Milliseconds < 100)
                {
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage3ABest.Milliseconds);
                }
                else if (SaveComponent.stage3ABest.Milliseconds < 1000)
                {
                    buildRecord.Append(SaveComponent.stage3ABest.Milliseconds);
                }

                //determine how many star awards display based on the current stored record
                if (SaveComponent.stage3ABest < TimeSpan.FromDays(1) && SaveComponent.stage3ABest > TimeSpan.FromSeconds(220))
                {
                    // Stage 3 bands: over 220 s gives one star, over 175 s up to 220 s gives two,
                    // and 175 s or less gives three, so 200 s shows two.
                    ImageControl star1 = new ImageControl(GlobalAssets.starAward, info.starPosition1);
                    this.AddChild(star1);
                }
                if (SaveComponent.stage3ABest <= TimeSpan.FromSeconds(220) && SaveComponent.stage3ABest > TimeSpan.FromSeconds(175))
                {
                    ImageControl star1 = new ImageControl(GlobalAssets.starAward, info.starPosition1);
                    ImageControl star2 = new ImageControl(GlobalAssets.starAward, info.starPosition2);
                    this.AddChild(star1);
                    this.AddChild(star2);
                }
                if (SaveComponent.stage3ABest <= TimeSpan.FromSeconds(175))
                {
                    ImageControl star1 = new ImageControl(GlobalAssets.starAward, info.starPosition1);
                    ImageControl star2 = new ImageControl(GlobalAssets.starAward, info.starPosition2);
                    ImageControl star3 = new ImageControl(GlobalAssets.starAward, info.starPosition3);
                    this.AddChild(star1);
                    this.AddChild(star2);
                    this.AddChild(star3);
                }

                //Thwomp placement
                ImageControl thwomp = new ImageControl(GlobalAssets.menuThwompTex, new Vector2(640 - GlobalAssets.menuThwompTex.Width / 2, 300));
                this.AddChild(thwomp);
                //Eye animation
                ImageControl thwompEyeAnim = new ImageControl(GlobalAssets.menuThwompEyeTex, new Vector2(640, 342), 5);
                // The eye is added after the thwomp body it is placed on, so it comes later in the
                // child list.
                this.AddChild(thwompEyeAnim);
            }

            //Stage 4
            if (info.stageNo == 4)
            {
                //Setting the record time string text to the stage 4 records
                if (SaveComponent.stage4ABest.Minutes < 10)
                {
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage4ABest.Minutes);
                }
                else
                {
                    buildRecord.Append(SaveComponent.stage4ABest.Minutes);
                }
                buildRecord.Append(":");
                if (SaveComponent.stage4ABest.Seconds < 10)
                {
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage4ABest.Seconds);
                }
                else
                {
                    buildRecord.Append(SaveComponent.stage4ABest.Seconds);
                }
                buildRecord.Append(".");
                if (SaveComponent.stage4ABest.Milliseconds < 10)
                {
                    buildRecord.Append("0");
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage4ABest.Milliseconds);
                }
                else if (SaveComponent.stage4ABest.Milliseconds < 100)
                {
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage4ABest.Milliseconds);
                }
                else if (SaveComponent.stage4ABest.Milliseconds < 1000)
                {
                    buildRecord.Append(SaveComponent.stage4ABest.Milliseconds);
                }

                //determine how many star awards display based on the current stored record
                if (SaveComponent.stage4ABest < TimeSpan.FromDays(1) && SaveComponent.stage4ABest > TimeSpan.FromSeconds(295))
                {
                    // Stage 4 bands: over 295 s gives one star, over 230 s up to 295 s gives two,
                    // and 230 s or less gives three, so 4 min (240 s) shows two.
                    ImageControl star1 = new ImageControl(GlobalAssets.starAward, info.starPosition1);
                    this.AddChild(star1);
                }
                if (SaveComponent.stage4ABest <= TimeSpan.FromSeconds(295) && SaveComponent.stage4ABest > TimeSpan.FromSeconds(230))
                {
                    ImageControl star1 = new ImageControl(GlobalAssets.starAward, info.starPosition1);
                    ImageControl star2 = new ImageControl(GlobalAssets.starAward, info.starPosition2);
                    this.AddChild(star1);
                    this.AddChild(star2);
                }
                if (SaveComponent.stage4ABest <= TimeSpan.FromSeconds(230))
                {
                    ImageControl star1 = new ImageControl(GlobalAssets.starAward, info.starPosition1);
                    ImageControl star2 = new ImageControl(GlobalAssets.starAward, info.starPosition2);
                    ImageControl star3 = new ImageControl(GlobalAssets.starAward, info.starPosition3);
                    this.AddChild(star1);
                    this.AddChild(star2);
                    this.AddChild(star3);
                }

                //Stickman and lasers
                StickmanAnimation laserLookManAnim = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 1f / 15f, true, 97, 100, 100, "MenuLook");
                // The stickman is placed at x = 640, midway between the two lasers at 544 and 736,
                // each 96 pixels away.
                ImageControl laserLookMan = new ImageControl(laserLookManAnim, new Vector2(640, 402));
                this.AddChild(laserLookMan);

                // A single looping two-frame laser Animation is shared by both laser controls.
                Animation laserAnimation = new Animation(GlobalAssets.menuLaserTex, 1f / 15f, true, 2, "MenuLaser");

                // These are the only children built with baseSpark and myRenderer. The panel
                // passes them through unchanged and does nothing else with the effect.
                ImageControl laser1 = new ImageControl(laserAnimation, new Vector2(544, 404), baseSpark, myRenderer);
                this.AddChild(laser1);
                ImageControl laser2 = new ImageControl(laserAnimation, new Vector2(736, 404), baseSpark, myRenderer);
                this.AddChild(laser2);
            }

            //Stage 5
            if (info.stageNo == 5)
            {
                //Setting the record time string text to the stage 5 records
                if (SaveComponent.stage5ABest.Minutes < 10)
                {
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage5ABest.Minutes);
                }
                else
                {
                    buildRecord.Append(SaveComponent.stage5ABest.Minutes);
                }
                buildRecord.Append(":");
                if (SaveComponent.stage5ABest.Seconds < 10)
                {
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage5ABest.Seconds);
                }
                else
                {
                    buildRecord.Append(SaveComponent.stage5ABest.Seconds);
                }
                buildRecord.Append(".");
                if (SaveComponent.stage5ABest.Milliseconds < 10)
                {
                    buildRecord.Append("0");
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage5ABest.Milliseconds);
                }
                else if (SaveComponent.stage5ABest.Milliseconds < 100)
                {
                    buildRecord.Append("0");
                    buildRecord.Append(SaveComponent.stage5ABest.Milliseconds);
                }
                else if (SaveComponent.stage4ABest.Milliseconds < 1000)
                {
                    buildRecord.Append(SaveComponent.stage5ABest.Milliseconds);
                }

                //Bottom spikes
                Animation spikeAnim = new Animation(GlobalAssets.enemyBackSheet, 0.025f, false, 64, 48, 0, 20, 5, "SpikeUp");
                // Five controls share one spike Animation, the only one here built with false for
                // looping. Their x positions step by 64 from 512 to 768 around 640, but they are
                // created from the centre outward rather than left to right.
                ImageControl spikeAnim1 = new ImageControl(spikeAnim, new Vector2(640, 402));
                ImageControl spikeAnim2 = new ImageControl(spikeAnim, new Vector2(704, 402));
                ImageControl spikeAnim3 = new ImageControl(spikeAnim, new Vector2(576, 402));
                ImageControl spikeAnim4 = new ImageControl(spikeAnim, new Vector2(768, 402));
                ImageControl spikeAnim5 = new ImageControl(spikeAnim, new Vector2(512, 402));
                // Stage 5 adds its spikes before its stars, unlike stages 1 to 4, where the stars
                // are added before the decorations.
                this.AddChild(spikeAnim1);
                this.AddChild(spikeAnim2);
                this.AddChild(spikeAnim3);
                this.AddChild(spikeAnim4);
                this.AddChild(spikeAnim5);

                //determine how many star awards display based on the current stored record
                if (SaveComponent.stage5ABest < TimeSpan.FromDays(1) && SaveComponent.stage5ABest > TimeSpan.FromSeconds(360))
                {
                    // Stage 5 bands: over 360 s gives one star, over 300 s up to 360 s gives two,
                    // and 300 s or less gives three, so 5 min 30 s (330 s) shows two.
                    ImageControl star1 = new ImageControl(GlobalAssets.starAward, info.starPosition1);
                    this.AddChild(star1);
                }
                if (SaveComponent.stage5ABest <= TimeSpan.FromSeconds(360) && SaveComponent.stage5ABest > TimeSpan.FromSeconds(300))
                {
                    ImageControl star1 = new ImageControl(GlobalAssets.starAward, info.starPosition1);
                    ImageControl star2 = new ImageControl(GlobalAssets.starAward, info.starPosition2);
                    this.AddChild(star1);
                    this.AddChild(star2);
                }
                if (SaveComponent.stage5ABest <= TimeSpan.FromSeconds(300))
                {
                    ImageControl star1 = new ImageControl(GlobalAssets.starAward, info.starPosition1);
                    ImageControl star2 = new ImageControl(GlobalAssets.starAward, info.starPosition2);
                    ImageControl star3 = new ImageControl(GlobalAssets.starAward, info.starPosition3);
                    this.AddChild(star1);
                    this.AddChild(star2);
                    this.AddChild(star3);
                }

            }

            #endregion

            //Personal time not set for stages 6-8
            if (info.originalStageTime == TimeSpan.FromDays(1))
            {
                // An originalStageTime of exactly one day means there is no personal time. Any
                // stage other than 6 to 8 then shows the dashed placeholder, and stages 6 to 8
                // show the new-levels notice.
                if (info.stageNo != 6 && info.stageNo != 7 && info.stageNo != 8)
                {
                    // The text is centred in the box: boxFill.Position.X plus half the box width
                    // comes back to exactly 640, since both use the same integer half, so a string
                    // measuring 300 pixels starts at x = 490.
                    Vector2 wrStringWidth = GlobalAssets.whiteRabbitSmall.MeasureString(wrBuilder.StringBuilder);
                    TextControl personalBest = new TextControl(wrBuilder.StringBuilder,
                        GlobalAssets.whiteRabbitSmall, Color.White,
                        new Vector2(boxFill.Position.X + GlobalAssets.stageSelectBox.Width / 2 - wrStringWidth.X / 2, 562));
                    this.AddChild(personalBest);
                }
                else
                {
                    // Same centring and the same top y of 562 as the other two text branches, so
                    // whichever message is chosen appears in the same spot.
                    Vector2 wrStringWidth = GlobalAssets.whiteRabbitSmall.MeasureString(newLevels.StringBuilder);
                    TextControl personalBest = new TextControl(newLevels.StringBuilder,
                        GlobalAssets.whiteRabbitSmall, Color.White,
                        new Vector2(boxFill.Position.X + GlobalAssets.stageSelectBox.Width / 2 - wrStringWidth.X / 2, 562));
                    this.AddChild(personalBest);
                }
            }
            else
            {
                // Reached whenever originalStageTime is anything other than one day, whatever the
                // stage, so the buffer is shown with whatever time part the matching stage block
                // appended.
                Vector2 wrStringWidth = GlobalAssets.whiteRabbitSmall.MeasureString(buildRecord.StringBuilder);
                // The StringBuilder itself is passed to the TextControl rather than a string copy
                // of it.
                TextControl personalBest = new TextControl(buildRecord.StringBuilder,
                        GlobalAssets.whiteRabbitSmall, Color.White,
                        new Vector2(boxFill.Position.X + GlobalAssets.stageSelectBox.Width / 2 - wrStringWidth.X / 2, 562));
                this.AddChild(personalBest);
            }
        }
    }
}
