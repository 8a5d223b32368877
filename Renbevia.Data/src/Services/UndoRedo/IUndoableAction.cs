/*
 * Contract for an undoable action that can redo, merge with the previous action, and describe
 * itself.
 */
namespace Renbevia.Data.Services.UndoRedo;

public interface IUndoableAction
{
    void Undo();

    void Redo();

    bool TryMergeWith(IUndoableAction previous);

    string BuildDefaultDescription();
}
