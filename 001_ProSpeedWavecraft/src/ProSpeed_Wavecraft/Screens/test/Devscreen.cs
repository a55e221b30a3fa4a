/*
 * Lists three developer actions in a scroll panel: clearing the stored AI learning data, emailing
 * that data as semicolon-separated text, and opening a dynamic water test on this screen's content
 * manager. Items are stacked 80 apart starting at y 153. A placeholder extends the panel below the
 * last item.
 */
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using ProSpeed_Wavecraft.Elements.AI.Learn;
using ProSpeed_Wavecraft.UI.Controls;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using TallaNia.Screens.test;

namespace ProSpeed_Wavecraft.Screens.test
{
    public class Devscreen : MenuBaseScreen
    {
        private readonly XFrameScrollPanel _scrollPanel;

        public Devscreen() : base("DEVMODE", false)
        {
            _scrollPanel = new XFrameScrollPanel
                               {
                                   ScrollbarColor =
                                       global::ProSpeed_Wavecraft.Game.Theme.FordergroundColor*0.65f
                               };
            Add(_scrollPanel,
                                           new XTextureLoadingParameters("UI//scrollbar", "ui//scrollbarcorner"));

            var positionY = 153f;
            var items = new MenuItem("clear AI learned dataset",
                                                      new Vector2(400, positionY));
            items.OnSelected += button1_OnSelected;
            _scrollPanel.Add(items, new XSpriteBatchTextLoadingParameters("UI//SmallFont"));
            positionY += 80;
            var items2 = new MenuItem("send AI learned dataset",
                                                      new Vector2(400, positionY));
            items2.OnSelected += button2_OnSelected;
            _scrollPanel.Add(items2, new XSpriteBatchTextLoadingParameters("UI//SmallFont"));
            positionY += 80;
            var items3 = new MenuItem("Dynamic Water Test",
                      new Vector2(400, positionY));
            items3.OnSelected += button3_OnSelected;
            _scrollPanel.Add(items3, new XSpriteBatchTextLoadingParameters("UI//SmallFont"));
            positionY += 80;

            positionY += 20;

            // After the three items positionY is 393, and adding 20 makes 413, so the placeholder
            // is 476 tall.
            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, (int)positionY + 63)));

        }

        private void button3_OnSelected(AnimatedTextButton button)
        {
            Game.AddScreen(new DynamicWaterTest(this.Content));
        }

        private void button2_OnSelected(AnimatedTextButton button)
        {
            // Builds the body as a header row plus one line per learning pattern from
            // DeserializeOrSetDefaults, with fields in the header's order. It then opens the
            // platform's email compose UI with that body.
            var composeTask = new EmailComposeTask ();
            composeTask.To = "contact@studio.example";
            composeTask.Subject = "PSW AI Neuro Data Set";
            //Conv csv
            composeTask.Body = "Boat;Track;Result;MAX;MIN;STALL;STEER";
            foreach (var learnPattern in LearnPatternSet.DeserializeOrSetDefaults().Patterns)
            {
                composeTask.Body += "\n" + learnPattern.BoatIndex + ";" + learnPattern.TrackIndex + ";" + learnPattern.ResultTime + ";" + learnPattern.MaxSpeed
                    + ";" + learnPattern.MinSpeed + ";" + learnPattern.StallTime + ";" + learnPattern.SteeringAggressivity;

            }
            composeTask.Show();
        }

        private void button1_OnSelected(AnimatedTextButton button)
        {
            // Clears the stored learning set immediately, with no confirmation step.
            LearnPatternSet.Clear();
        }
    }
}
