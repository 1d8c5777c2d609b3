/*
 * Numeric ids for question kinds, named by how a question is presented (text, audio, record) and
 * how it is answered, plus content items such as passages, audio and video. The fields are static
 * but neither const nor readonly, so any code can reassign them at run time, and they cannot serve
 * as switch case labels.
 */
namespace GalneZo.Domain.Constant;

public static class QuestionTypeConstant
{
    public static long TextQuestionSingleChoiceObjectiveAnswer = 1;
    public static long TextQuestionMultipleChoiceObjectiveAnswer = 2;
    public static long TextQuestionSmallTextAnswer = 3;
    public static long TextQuestionsFreeSketchAnswer = 4;
    public static long AudioQuestionsSingleOptionAnswer = 5;
    public static long Passage = 6;
    public static long AudioQuestionsAudioAnswer = 7;
    public static long TextQuestionsAudioAnswer = 8;
    public static long TextQuestionLargeTextAnswer = 9;
    /// <summary>
    /// The ids skip 10 here, so the values are not contiguous.
    /// </summary>
    public static long AudioQuestionsMultipleOptionAnswer = 11;
    public static long AudioQuestionSmallTextAnswer = 12;
    public static long RecordQuestionMultipleOptionAnswer = 13;
    public static long QuestionDemacator = 14;
    public static long RecordQuestionSingleOptionAnswer = 15;
    public static long Record = 16;
    public static long AudioQuestionLargeTextAnswer = 17;
    public static long RecordQuestionAudioAnswer = 18;
    public static long AudioQuestionFreeSketchAnswer = 19;
    /// <summary>
    /// The ids jump from 19 to 22, so a loop over a numeric range would hit ids with no field.
    /// </summary>
    public static long RecordQuestionSmallTextAnswerr = 22;
    public static long RecordQuestionLargeTextAnswer = 23;
    public static long RecordQuestionFreeSketchAnswer = 24;
    public static long Audio = 25;
    public static long TextQuestionMatchingAnswer = 26;
    public static long TextQuestionTrueFalseNotGivenAnswer = 27;
    public static long TextQuestionClozeAnswer = 28;
    public static long TextQuestionOrderingAnswer = 29;
    public static long TextQuestionNumericAnswer = 30;
    public static long TextQuestionCodeAnswer = 31;
    public static long TextQuestionHotspotAnswer = 32;
    public static long TextQuestionTableGridAnswer = 33;
    public static long Video = 34;


}
