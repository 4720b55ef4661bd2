/*
 * Groups one category header with its fixed, inspector-assigned list of question cells and fans
 * enable, disable, reveal and deactivate calls out to every cell. SetCategory records the category
 * index that AddQuestion later passes to each question, so it must run first.
 */
using System;
using System.Collections.Generic;
using static Game.Logic;
using UnityEngine;
using UnityEngine.Events;
using View;

namespace View {
  public class CategoryCell : MonoBehaviour {
    [SerializeField]
    private Category categoryView;
    [SerializeField]
    private List<CategoryQuestion> questions;
    
    private List<int> selectedQuestionIndices;
    private int categoryIndex;

    public string Name {
      get { return categoryView.CategoryModel.Name; }
    }

    public Category View {
      get { return categoryView; }
    }

    public Model.Category Model {
      get { return categoryView.CategoryModel; }
    }

    public List<CategoryQuestion> Questions {
      get { return questions; }
    }

    public void EnableInteractivity () {
      foreach (var question in questions) {
        question.EnableInteractivity();
      }
    }

    public void DisableInteractivity () {
      foreach (var question in questions) {
        question.DisableInteractivity();
      }
    }

    public void StartRevealAnimations () {
      foreach (var question in questions) {
        question.StartRevealAnimation();
      }
    }

    public void SetCategory (IGameTheme theme, Model.Category categoryModel, int index) {
      categoryView.SetContent(theme, index, categoryModel);
      // Kept so AddQuestion can tell each question which column it belongs to when it reports a
      // selection.
      categoryIndex = index;
    }

    /// <summary>
    /// Only cells whose Selected flag is set are greyed out; unselected cells keep their state.
    /// </summary>
    public void SetSelectedQuestionsAsInactive () {
      foreach (var question in Questions) {
        if (question.Selected) {
          question.SetInactive();
        }
      }
    }

    /// <summary>
    /// The index picks a question from the serialized list, so it must be below that list's count.
    /// The model passed on is the one set by SetCategory.
    /// </summary>
    public void AddQuestion (IGameTheme theme, int index, int amount, ImageProperties revealImgProperties, UnityAction<RectTransform, RectTransform> forAnimationAction, Func<int, int, QuestionSelectionState> selectAction, bool reactivate) {
      Questions[index].Initialize(Model, theme, categoryIndex, index, forAnimationAction, selectAction, amount, revealImgProperties, reactivate);
    }
  }
}
