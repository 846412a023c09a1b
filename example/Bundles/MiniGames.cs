/*
 * Builds each mini-game bundle once at registration as a tree of UI objects under a root from
 * Root, and attaches ActionSequence components whose ordered GameAction lists describe behaviour.
 * Each sequence gets a run type and a turn number. Inside a list, the first action usually has
 * AUTO_RUN and the ones after it RUN_FOLLOW_PREVIOUS. Intro and Result add the shared title and
 * result sequences, and the game-specific builders add the pieces. Tappable connects a piece's
 * Button to a sequence method by name. Act, Tween and Visible only fill GameAction fields, so
 * callers set any further attributes themselves.
 */
using System.Collections.Generic;
using MiniGameFrameWork;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mini-game bundles, built as a game designer would in the editor: a "MiniGame" root with
/// EduMiniGame, a Canvas and a "SoundPlayer", and ActionSequence objects whose GameActions are set
/// in the Inspector; taps reach the sequences through persistent listeners on Buttons (a drag
/// piece's Button stands for its pointer-down trigger). A served bundle file holds the bundle name.
/// - "tapgame": two turns; tap Cat (right) or Dog (wrong), then Sun (right) or Moon (wrong).
/// - "draggame": one turn; drag Apple into Basket.
/// - "pairgame": one turn; pair CatPicture with CatWord and DogPicture with DogWord.
/// - "actiongame": an intro chain of the plain actions (move, delay, sprite, sound, spawn, hide,
///   slider, look-at, move-to, line, text).
/// </summary>
public static class MiniGames
{
    public static void Register()
    {
        // All four bundles use the same root prefab name and differ only by bundle name. Each
        // builder runs once, here.
        Engine.RegisterBundle("tapgame", "MiniGame", TapGame());
        Engine.RegisterBundle("draggame", "MiniGame", DragGame());
        Engine.RegisterBundle("pairgame", "MiniGame", PairGame());
        Engine.RegisterBundle("actiongame", "MiniGame", ActionGame());
    }

    private static GameObject TapGame()
    {
        GameObject root = Root(out EduMiniGame game);
        Intro(root, "Tap the right picture!");

        // Turn panels are 800 by 400 and centred. Both panel sequences are given turn 2: the one
        // on Turn1 makes it invisible, and the one on Turn2 makes it visible.
        GameObject turn1 = Child(root, "Turn1", 0, 0, 800, 400);
        Sequence(turn1, eComponentRunType.GAME_TURN, 2, Visible(false));
        // The right answer goes on the left at x -150 and carries a word. The wrong one goes at x
        // 150 with a null word.
        Answer(turn1, 1, "Cat", -150, "cat", true);
        Answer(turn1, 1, "Dog", 150, null, false);

        GameObject turn2 = Child(root, "Turn2", 0, 0, 800, 400);
        Sequence(turn2, eComponentRunType.GAME_TURN, 2, Visible(true));
        Answer(turn2, 2, "Sun", -150, "sun", true);
        Answer(turn2, 2, "Moon", 150, null, false);
        // Turn2 starts inactive, so only Turn1's answers are on screen at the start.
        turn2.SetActive(false);

        // The tick and cross come from Mark, so both start hidden until the game shows them.
        game.mCorrectEffect = Mark(root, "Tick");
        game.mWrongEffect = Mark(root, "Cross");
        // The countdown sits above the turns at y 250 and starts inactive.
        GameObject countdown = Child(root, "Countdown", 0, 250, 100, 60);
        game.mCountdownText = countdown.AddComponent<TextMeshProUGUI>();
        countdown.SetActive(false);
        Result(root);
        return root;
    }

    /// <summary>
    /// A picture button of a tap turn: it bounces when right, shakes when wrong, then answers.
    /// </summary>
    private static void Answer(GameObject panel, int turn, string name, float x, string word, bool right)
    {
        // Each piece is 200 by 200 at x on its turn panel. Its sprite name is the lowercased name,
        // so "Cat" looks up "cat".
        GameObject piece = Child(panel, name, x, 0, 200, 200);
        piece.AddComponent<Image>().sprite = Ui.Blank(name.ToLowerInvariant());
        // A right answer scales to 1.2 over 0.3 seconds. A wrong answer translates to x + 20 over
        // 0.15 seconds, so Dog at 150 moves to 170.
        GameAction action = right
            ? Tween(eComponentRunType.USER_CLICK, eTrasformType.eTRANS_SCALE, new Vector3(1.2f, 1.2f, 1f), 0.3f)
            : Tween(eComponentRunType.USER_CLICK, eTrasformType.eTRANS_TRANSLATION, new Vector3(x + 20, 0, 0), 0.15f);
        if (!right)
        {
            // eLOOP_YOLO with two loops turns the single translation into the shake.
            action.mTransformAttribute.mLoopType = eAnimTransformLoopType.eLOOP_YOLO;
            action.mTransformAttribute.mNumOfLoop = 2;
        }
        // Both kinds send an answer, and its value is simply whether the piece is the right one.
        action.mIsSendPlayerAnswer = true;
        action.mPlayerAnswer = right;
        ActionSequence sequence = Sequence(piece, eComponentRunType.GAME_TURN, turn, action);
        // SequenceNode holds the word, which is null for wrong pieces.
        sequence.SequenceNode = word;
        Tappable(piece, sequence, "OnUserClick");
    }

    private static GameObject DragGame()
    {
        GameObject root = Root(out EduMiniGame game);
        Intro(root, "Put the apple in the basket!");
        // The basket sits at (200, -100) and the apple at (-200, -100), both on the same row.
        GameObject basket = Child(root, "Basket", 200, -100, 100, 100);
        basket.AddComponent<Image>().sprite = Ui.Blank("basket");

        GameObject apple = Child(root, "Apple", -200, -100, 80, 80);
        apple.AddComponent<Image>().sprite = Ui.Blank("apple");
        GameAction drag = Act(AnimComponentType.Anim_User_Drag, eComponentRunType.USER_DRAG_ACTION);
        // mTargetBound names the basket as the drop target, and mReturnSpeed 0.3 belongs to the
        // apple's drag action.
        drag.mDragAttribute = new UserDragAttribute { mTargetBound = basket, mReturnSpeed = 0.3f };
        drag.mIsSendPlayerAnswer = true;
        // The only answer this game sends is a right one.
        drag.mPlayerAnswer = true;
        ActionSequence sequence = Sequence(apple, eComponentRunType.GAME_TURN, 1, drag);
        sequence.SequenceNode = "apple";
        Tappable(apple, sequence, "OnUserTouchDown");

        // The tutorial hand comes from Mark, so it starts hidden.
        game.mTutorialHand = Mark(root, "Hand");
        Result(root);
        return root;
    }

    private static GameObject PairGame()
    {
        // The EduMiniGame is discarded because this game sets no effects on it.
        GameObject root = Root(out _);
        Intro(root, "Find the pairs!");
        // Pictures are at x -200 and words at x 200, with the word rows swapped (CatWord at y
        // -100, DogWord at y 100), so partners never face each other. DogWord carries two
        // comma-joined tags.
        Piece(root, "CatPicture", -200, 100, "cat");
        Piece(root, "DogPicture", -200, -100, "dog");
        Piece(root, "CatWord", 200, -100, "cat");
        Piece(root, "DogWord", 200, 100, "dog,puppy");
        Result(root);
        return root;
    }

    /// <summary>
    /// A pairing piece: it wobbles until tapped, then pops and waits for its partner.
    /// </summary>
    private static void Piece(GameObject root, string name, float x, float y, string tags)
    {
        // Each piece is 150 by 150 with a larger 170 by 170 Glow child. The glow starts hidden and
        // becomes the character's mSelectedMark.
        GameObject piece = Child(root, name, x, y, 150, 150);
        piece.AddComponent<Image>().sprite = Ui.Blank(name.ToLowerInvariant());
        GameObject glow = Child(piece, "Glow", 0, 0, 170, 170);
        glow.AddComponent<Image>();
        glow.SetActive(false);
        piece.AddComponent<GameCharacterComponent>().mSelectedMark = glow;

        // The wobble scales to 1.05 every 0.5 seconds and loops forever until a user click ends
        // it. The pop that follows scales back to Vector3.one in 0.1 seconds.
        GameAction wobble = Tween(eComponentRunType.AUTO_RUN, eTrasformType.eTRANS_SCALE, new Vector3(1.05f, 1.05f, 1f), 0.5f);
        wobble.mTransformAttribute.mIsInfinityLoop = true;
        wobble.mTransformAttribute.mLoopType = eAnimTransformLoopType.eLOOP_YOLO;
        wobble.mFinishCondition = eFinishCondition.CONDITION_USER_CLICK;
        GameAction pop = Tween(eComponentRunType.RUN_FOLLOW_PREVIOUS, eTrasformType.eTRANS_SCALE, Vector3.one, 0.1f);
        // The sequence runs in the gameplay state with turn 0.
        ActionSequence sequence = Sequence(piece, eComponentRunType.GAME_STATE_GAMEPLAY, 0, wobble, pop);
        sequence.isPairingComponent = true;
        sequence.mPairTag = tags;
        // The sequence is marked as pairing, with its tags, and set to restart itself.
        sequence.mAutoRestartSequence = true;
        Tappable(piece, sequence, "OnUserClick");
    }

    private static GameObject ActionGame()
    {
        // This bundle has no Intro or Result. The chain starts from the box's intro-state sequence
        // and spreads through follow lists: box to bar and arrow, bar to ball, ball to label.
        GameObject root = Root(out _);
        GameObject goal = Child(root, "Goal", 300, 200, 50, 50);
        GameObject post = Child(root, "Post", -300, 0, 20, 20);
        // Sparkle is a separate prefab, not a child of the root, and is used as the spawn
        // template.
        GameObject sparkle = Ui.Prefab("Sparkle");
        sparkle.AddComponent<Image>().sprite = Ui.Blank("sparkle");

        // The label is created first because the ball's follow list refers to it. Each later
        // object likewise lists followers that already exist.
        GameObject label = Child(root, "Label", 0, -250, 300, 60);
        label.AddComponent<TextMeshProUGUI>().text = "...";
        GameAction text = Act(AnimComponentType.Anim_TextChange_Type, eComponentRunType.AUTO_RUN);
        text.mTextChangeAttribute = new TextChangeAttribute { mTextChangeTo = "All done" };
        ActionSequence labelSequence = Sequence(label, eComponentRunType.RUN_FOLLOW_PREVIOUS, 0, text);

        GameObject ball = Child(root, "Ball", -300, -200, 40, 40);
        GameAction move = Act(AnimComponentType.Move_To_Type, eComponentRunType.AUTO_RUN);
        move.MoveToAttribute = new MoveToAttribute { Object = ball.transform, MoveTo = goal.transform };
        GameAction line = Act(AnimComponentType.Draw_Line_Type, eComponentRunType.RUN_FOLLOW_PREVIOUS);
        line.DrawLineAttribute = new DrawLineAttribute { Target = ball.transform, Static = post.transform, StartColor = Color.white, EndColor = Color.white, StartWidth = 4, EndWidth = 4 };
        ActionSequence ballSequence = Sequence(ball, eComponentRunType.RUN_FOLLOW_PREVIOUS, 0, move, line);
        ballSequence.mListFollowSequence = new List<GameObject> { label };

        GameObject arrow = Child(root, "Arrow", 0, 200, 20, 60);
        GameAction look = Act(AnimComponentType.Look_At_Type, eComponentRunType.AUTO_RUN);
        // The arrow turns toward the goal.
        look.LookAtAttribute = new LookAtAttribute { Target = arrow.transform, Static = goal.transform };
        Sequence(arrow, eComponentRunType.RUN_FOLLOW_PREVIOUS, 0, look);

        GameObject bar = Child(root, "Bar", 0, 300, 300, 20);
        Slider slider = bar.AddComponent<Slider>();
        // The slider runs from its default minimum to 5 in whole numbers, and the process action
        // uses a step of 1.
        slider.maxValue = 5;
        slider.wholeNumbers = true;
        GameAction process = Act(AnimComponentType.Process_Type, eComponentRunType.AUTO_RUN);
        process.ProcessAttribute = new ProcessAttribute { ProcessStep = 1 };
        ActionSequence barSequence = Sequence(bar, eComponentRunType.RUN_FOLLOW_PREVIOUS, 0, process);
        barSequence.mListFollowSequence = new List<GameObject> { ball };

        GameObject box = Child(root, "Box", 0, 0, 100, 100);
        box.AddComponent<Image>().sprite = Ui.Blank("box");
        // After the box's 0.5-second shift of (100, 0, 0) come, in order: a 0.5-second delay, the
        // star sprite, the ding, the sparkle spawn and the hide.
        GameAction delay = Act(AnimComponentType.Anim_DelayTime_type, eComponentRunType.RUN_FOLLOW_PREVIOUS);
        delay.mDelayAttribute = new DelayActionAttribute { mDelayTime = 0.5f };
        GameAction sprite = Act(AnimComponentType.Anim_SpriteChange_Type, eComponentRunType.RUN_FOLLOW_PREVIOUS);
        sprite.mSpriteChangeAttribute = new SpriteChangeAttribute { mTartgetSprite = Ui.Blank("star") };
        GameAction sound = Act(AnimComponentType.Anim_SoundPlay_Type, eComponentRunType.RUN_FOLLOW_PREVIOUS);
        sound.mSoundAttribute = new SoundAttribute { mListSound = new List<AudioClip> { Ui.Clip("ding", 0.1f) } };
        GameAction spawn = Act(AnimComponentType.Game_SpawnObj_Type, eComponentRunType.RUN_FOLLOW_PREVIOUS);
        spawn.mSpawnAttribute = new SpawnObjAttribute { mListSpawnedObjPref = new List<GameObject> { sparkle } };
        GameAction hide = Visible(false);
        // Visible always returns AUTO_RUN, so the hide's condition is overwritten to follow the
        // spawn.
        hide.mRunCondition = eComponentRunType.RUN_FOLLOW_PREVIOUS;
        ActionSequence boxSequence = Sequence(box, eComponentRunType.GAME_STATE_INTRO, 0,
            Tween(eComponentRunType.AUTO_RUN, eTrasformType.eTRANS_TRANSLATION, new Vector3(100, 0, 0), 0.5f),
            delay, sprite, sound, spawn, hide);
        boxSequence.mListFollowSequence = new List<GameObject> { bar, arrow };
        return root;
    }

    /// <summary>
    /// The title, whose intro sequence plays a prompt and after a second starts the game play.
    /// </summary>
    private static void Intro(GameObject root, string prompt)
    {
        // The title is 600 by 80 at y 300. The state change is carried by the wait action itself,
        // so removing the wait also removes the switch to State_GamePlay.
        GameObject title = Child(root, "Title", 0, 300, 600, 80);
        title.AddComponent<TextMeshProUGUI>().text = prompt;
        GameAction sound = Act(AnimComponentType.Anim_SoundPlay_Type, eComponentRunType.AUTO_RUN);
        sound.mSoundAttribute = new SoundAttribute { mListSound = new List<AudioClip> { Ui.Clip("prompt", 0.1f) } };
        GameAction wait = Act(AnimComponentType.Anim_DelayTime_type, eComponentRunType.RUN_FOLLOW_PREVIOUS);
        wait.mDelayAttribute = new DelayActionAttribute { mDelayTime = 1f };
        wait.mIsChangeGameState = true;
        wait.mStateChangeTo = GameState.State_GamePlay;
        Sequence(title, eComponentRunType.GAME_STATE_INTRO, 0, sound, wait);
    }

    private static void Result(GameObject root)
    {
        // The result text starts empty and is set to "Well done!" by a sequence that runs in the
        // result state.
        GameObject result = Child(root, "Result", 0, 0, 600, 100);
        result.AddComponent<TextMeshProUGUI>();
        GameAction text = Act(AnimComponentType.Anim_TextChange_Type, eComponentRunType.AUTO_RUN);
        text.mTextChangeAttribute = new TextChangeAttribute { mTextChangeTo = "Well done!" };
        Sequence(result, eComponentRunType.GAME_STATE_RESULT, 0, text);
    }

    private static GameObject Root(out EduMiniGame game)
    {
        GameObject root = Ui.Prefab("MiniGame");
        // First MonoBehaviour of the root: it hosts the actions' coroutines.
        game = root.AddComponent<EduMiniGame>();
        // The Canvas sits on the root itself. SoundPlayer is a 10 by 10 centred child that holds
        // only an AudioSource.
        root.AddComponent<Canvas>();
        Child(root, "SoundPlayer", 0, 0, 10, 10).AddComponent<AudioSource>();
        return root;
    }

    private static GameObject Child(GameObject parent, string name, float x, float y, float width, float height)
    {
        // The object is created with a RectTransform, which is what makes the cast below valid.
        var child = new GameObject(name, typeof(RectTransform));
        // Passing false keeps the local values instead of preserving the world position, so the x,
        // y, width and height are in the parent's space.
        child.transform.SetParent(parent.transform, false);
        var rect = (RectTransform)child.transform;
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(width, height);
        return child;
    }

    private static GameObject Mark(GameObject root, string name)
    {
        // A mark is 100 by 100, centred, uses its lowercased name as the sprite, and starts
        // inactive.
        GameObject mark = Child(root, name, 0, 0, 100, 100);
        mark.AddComponent<Image>().sprite = Ui.Blank(name.ToLowerInvariant());
        mark.SetActive(false);
        return mark;
    }

    private static ActionSequence Sequence(GameObject go, eComponentRunType runType, int turn, params GameAction[] actions)
    {
        var sequence = go.AddComponent<ActionSequence>();
        sequence.mRunType = runType;
        sequence.mGameTurn = turn;
        // The actions are copied into a new list in argument order, and that order is what
        // RUN_FOLLOW_PREVIOUS follows.
        sequence.mListAction = new List<GameAction>(actions);
        return sequence;
    }

    private static void Tappable(GameObject go, ActionSequence sequence, string method)
    {
        // The listener is added as persistent and names the method by string, so the string must
        // match a method on ActionSequence.
        go.AddComponent<Button>().onClick.AddPersistentListener(sequence, method);
    }

    private static GameAction Act(AnimComponentType type, eComponentRunType runCondition)
    {
        // Only the type and run condition are set here, and callers fill in the attribute that
        // matches the type.
        return new GameAction { mComponentType = type, mRunCondition = runCondition };
    }

    private static GameAction Tween(eComponentRunType runCondition, eTrasformType type, Vector3 target, float duration)
    {
        GameAction action = Act(AnimComponentType.Anim_Transform_Type, runCondition);
        action.mTransformAttribute = new AnimTransformAttribute { mType = type, mTarget = target, mDuration = duration };
        return action;
    }

    private static GameAction Visible(bool visible)
    {
        // The run condition is always AUTO_RUN, and callers that need another one overwrite it.
        GameAction action = Act(AnimComponentType.Anim_Type_Visible, eComponentRunType.AUTO_RUN);
        action.mVisibleAttribute = new VisibleAttribute { mVisible = visible };
        return action;
    }
}
