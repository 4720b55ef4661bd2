/*
 * Lays out the board as a fixed list of category cells, each filled with its question entries, and
 * forwards reveal, interactivity and inactive-state calls to every cell. When a question is
 * picked, its transform and subject transform are recorded in the Selected... properties for later
 * animations. The flattened lists of the board's objects and buttons are rebuilt on every property
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;
using UnityEngine.UI;

namespace View {
	public class Categories : MonoBehaviour {
		[SerializeField] private List<CategoryCell> cells;

		public RectTransform SelectedQuestionTransform { get; private set; }
		public RectTransform SelectedQuestionSubjectTransform { get; private set; }
		public List<GameObject> QuestionGameObjects {
			get {
				// Reserves one slot per cell for its header view plus its questions, sized from
				// the first cell; with 6 cells of 5 questions that is 6 × 6 = 36. Reading this
				// with no cells throws, because cells[0] does not exist.
				var questionObjects = new List<GameObject>(cells.Count * (cells[0].Questions.Count + 1));
				foreach (var cell in cells) {
					questionObjects.Add(cell.View.gameObject);
					foreach (var question in cell.Questions) {
						questionObjects.Add(question.gameObject);
					}
				}
				return questionObjects;
			}
		}
		public List<JButton> QuestionButtons {
			get {
				var retVal = new List<JButton>(cells.Count * cells[0].Questions.Count);
				foreach (var cell in cells) {
					foreach (var question in cell.Questions) {
						retVal.Add(question.Button);
					}
				}
				return retVal;
			}
		}

		private CategoryCell recentlySelectedCell;
		private Func<int, int, Game.Logic.QuestionSelectionState> selectAction;

		/// <summary>
		/// Category i goes into cell i, so cells must hold at least as many entries as there are
		/// categories.
		/// </summary>
		public void Initialize(IGameTheme theme, List<Model.Category> categories, int[] questionValues, List<string> revealedSubjects, Func<int, int, Game.Logic.QuestionSelectionState> selectAction) {
			this.selectAction = selectAction;
			for (int i = 0; i < categories.Count; ++i) {
				var category = categories[i];
				SetCell(theme, i, category, questionValues, revealedSubjects);
			}
		}

		public void SetCell(IGameTheme theme, int index, Model.Category category, int[] questionAmounts, List<string> revealedSubjects, bool reactivate = true) {
			var cell = cells[index];
			cell.SetCategory(theme, category, index);
			// The number of question amounts drives the loop, so category.Questions needs at least
			// that many entries. Subject reveal properties are fetched only for subjects listed in
			// revealedSubjects; otherwise null is passed.
			for (int i = 0; i < questionAmounts.Length; ++i) {
				int amount = questionAmounts[i];
				var subjectName = category.Questions[i].Subject;
				var subjectProps = revealedSubjects.Contains(subjectName) ? theme.SubjectRevealProperties(subjectName, category) : null;
				cell.AddQuestion(theme, i, amount, subjectProps, (questionRectTransform, subjectRectTransform) =>
				{
					SelectedQuestionTransform = questionRectTransform;
					SelectedQuestionSubjectTransform = subjectRectTransform;
				}, selectAction, reactivate);
			}
		}

		public CategoryQuestion GetCategoryQuestion(int categoryIndex, int questionIndex) {
			return cells[categoryIndex].Questions[questionIndex];
		}

		public void StartRevealAnimations() {
			foreach (var cell in cells) {
				cell.StartRevealAnimations();
			}
		}

		public void SetSelectedQuestionsAsInactive() {
			foreach (var cell in cells) {
				cell.SetSelectedQuestionsAsInactive();
			}
		}
			
		public void EnableInteractivity() {
			foreach (var cell in cells) {
				cell.EnableInteractivity();
			}
		}

		public void DisableInteractivity() {
			foreach (var cell in cells) {
				cell.DisableInteractivity();
			}
		}
	}
}
