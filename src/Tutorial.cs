/*
 * Exposes the tutorial state stored in the GameSettings data; FirstStart sets it to GoToGame.
 */
using UnityEngine;
using TutorialState = GameSettings.TutorialState;

public class Tutorial : Singleton<Tutorial>
{
  public TutorialState State
  {
    get { return Singleton<GameSettings>.Instance.data.tutorial.state; }
    set { Singleton<GameSettings>.Instance.data.tutorial.state = value; }
  }

  public void FirstStart ()
  {
    State = TutorialState.GoToGame;
  }

}
