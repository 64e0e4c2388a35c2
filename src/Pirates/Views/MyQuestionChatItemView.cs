/*
 * Adds nothing of its own and behaves exactly as QuestionChatItemBaseView.
 */
using UnityEngine;

namespace Pirates.Views
{
    public class MyQuestionChatItemView : UI.Views.QuestionChatItemBaseView
    {
    }
}
