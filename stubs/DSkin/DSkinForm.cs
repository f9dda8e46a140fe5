namespace DSkin { }
